/*
 * Base for grid layers that sit under a TileMap. On Start it instantiates each authored TilePlace
 * and then, if fill is set, puts copies of fill into every cell the subclass accepts. Subclasses
 * supply the placement rules and allocate the map array, which the lookups, the loaded check and
 * getObjects here walk.
 */
using UnityEngine;

[System.Serializable]
public class TilePlace
{
	public int i, j, r;
	public TileObject tile;
};

public abstract class MapLayer : MonoBehaviour 
{
	private TileMap _tileMap;

	/// <summary>
	/// The result is cached after the first non-null lookup among the parents; a null result is
	/// looked up again on the next access.
	/// </summary>
	public TileMap tileMap {
		get {
			if (this._tileMap == null)
                this._tileMap = this.GetComponentInParent<TileMap> ();

			return this._tileMap;
		}
		set {
			this._tileMap = value;
		}
	}

	public string spriteLayer;
	public int layerOffset;

	[System.NonSerialized]
	public TileObject[,] map;

    [Space]
	public TileObject fill;

    [Space]
	public TilePlace [] tilePlace;

    [Space]
	public string [] baseTiles;

	void Start () 
	{
		// Each entry is checked before a copy is made, so cells the subclass rejects are skipped
		// rather than overwritten.
		foreach(var place in tilePlace)
		{
			//o valid se resolve no place
			if(validObject(place.tile, place.i, place.j, place.r))
				placeObject(GameObject.Instantiate(place.tile.gameObject).GetComponent<TileObject>(), place.i, place.j, place.r);	
		}

		if (fill != null) {
			for (int i = 0; i < tileMap.lines; ++i) {
				for (int j = tileMap.cols - 1; j >= 0; --j) {
					//o valid se resolve no place
					if(validObject(fill, i, j, 0))
						placeObject (GameObject.Instantiate (this.fill.gameObject).GetComponent<TileObject> (), i, j, 0);
				}
			}	
		}
	}

	// Update is called once per frame
	void Update () 
	{

	}

	/// <summary>
	/// Rows are scanned from first to last and columns from last to first, and the first object
	/// whose shape contains p wins, so this order decides the result where objects overlap.
	/// </summary>
	public TileObject getObject(Vector2 p)
	{	
		for (int i = 0; i < tileMap.lines; ++i)
		{
			for (int j = tileMap.cols - 1; j >= 0; --j)
			{
				if(this.map[i,j] != null && this.map[i,j].pointInside(p))
				{
					return this.map[i,j];
				}
			}
		}
		return null;		
	}

	public TileObject getObject(int i, int j)
	{
		if(!tileMap.validTile(i,j))
			return null;
		
		return this.map[i,j];
	}

	/// <summary>
	/// True when every occupied cell holds an object that reports loaded; an empty map counts as
	/// loaded.
	/// </summary>
	public bool loaded()
	{
		for (int i = 0; i < tileMap.lines; ++i)
		{
			for (int j = tileMap.cols - 1; j >= 0; --j)
			{
				if(this.map[i,j] != null && !this.map[i,j].loaded())
				{
					return false;
				}
			}
		}
		return true;
	}

	public abstract bool validObject(TileObject o, int i , int j,  int rotation = 0);

	public abstract bool validObject(TileObject o);

	public abstract bool objectInside(TileObject o, int i , int j,  int rotation = 0);

	public abstract bool objectInside (TileObject o);

	public abstract void removeObject(TileObject o);

	public abstract void placeObject(TileObject o, int i , int j,  int r = 0);

	public abstract void moveObject(TileObject o, int i , int j);

	public abstract void rotateObject(TileObject o);

	/// <summary>
	/// Each placed object once.
	/// </summary>
	public virtual System.Collections.Generic.List<TileObject> getObjects()
	{
		var objects = new System.Collections.Generic.List<TileObject>();
		// The same object may appear in several cells, so Contains keeps only its first
		// occurrence; the check grows with the square of the object count.
		foreach (TileObject o in this.map)
		{
			if (o != null && !objects.Contains(o))
				objects.Add(o);
		}
		return objects;
	}
}
