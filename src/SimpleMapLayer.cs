/*
 * Grid layer where each object fills exactly one cell: a cell accepts an object only when it lies
 * inside the TileMap and is empty, and rotation plays no part in validity. placeObject sets up the
 * object's parent, draw order and visibility before recording it in the map array, which Awake
 * sizes to the TileMap's lines and columns.
 */
using UnityEngine;

public class SimpleMapLayer : MapLayer 
{
	void Awake()
	{
        this.map = new TileObject[this.tileMap.lines, this.tileMap.cols];
	}
	#region implemented abstract members of MapLayer

	public override bool validObject (TileObject o, int i, int j, int rotation)
	{
		return this.canPlace (i, j);
	}

	public override bool validObject (TileObject o)
	{
		return this.canPlace (o.i, o.j);
	}

	public override bool objectInside (TileObject o, int i, int j, int rotation)
	{
		return this.tileMap.validTile (i, j);
	}

	public override bool objectInside (TileObject o)
	{
		return this.objectInside (o, o.i, o.j, o.rotation);
	}

	public override void removeObject(TileObject o)
	{	
		if(o == null)
			return;

        o.map = null;
		// Clears the cell stored on the object itself, so o.i and o.j must still name its current
		// cell.
		this.map[o.i,o.j] = null;
	}
	
	public bool canPlace(int i, int j)
	{
        return this.tileMap.validTile(i, j) && this.map[i, j] == null;
	}

	public override void placeObject (TileObject o, int i, int j, int r)
	{
		if(o == null || !this.canPlace (i, j))
			return;
		
		o.map = this;
		o.transform.SetParent (this.gameObject.transform);
		o.setDrawOrder (SortingLayer.NameToID (spriteLayer), layerOffset, 0);
		o.gameObject.SetActive (true);
		o.updateMaterial();		
		this.setObject (o, i, j, r);
	}

	private void setObject(TileObject o, int i, int j, int r)
	{
		o.map = this;
		o.i = i;
		o.j = j;
		o.rotation = r;
		o.transform.position = o.tileToWorld (i, j);	
		o.updateSprite ();
		// Any previous occupant is detached before the cell is overwritten.
		if(this.map[o.i,o.j] != null)
		{
			this.removeObject(this.map[o.i,o.j]);
		}
		this.map [o.i, o.j] = o;
	}

	public override void moveObject(TileObject o, int i, int j)
	{
		// canPlace refuses occupied cells, including the object's own, so moving onto the same
		// cell does nothing.
		if(o == null || !this.canPlace (i, j))
			return;

		// The old cell is cleared first, while o.i and o.j still point to it, and only then are
		// the new indices written.
		this.removeObject (o);
		this.setObject (o, i, j, o.rotation);
	}

	public override void rotateObject(TileObject o)
	{
		if(o == null)
			return;

        o.rotate();
	}
	#endregion

	void Update () 
	{
	}
}
