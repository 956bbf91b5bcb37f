/*
 * A static registry of up to three EditableLayer components, indexed by their i field as they
 * enable and disable. The instance must exist before any layer registers. isDirt clears its flag,
 * so only the first caller after a change sees true.
 */
using UnityEngine;

public class EditableLayers : MonoBehaviour 
{
	static EditableLayers e;
	EditableLayer[] layers = new EditableLayer[3];
	bool dirt = false;

	void Awake () 
	{
		e = this;
	}

	public static void add(EditableLayer l) 
	{
		e.layers [l.i] = l;
		e.dirt = true;
	}
	public static void remove(EditableLayer l) 
	{
		e.layers [l.i] = null;
		e.dirt = true;
	}
	public static EditableLayer[] get() 
	{
		return e.layers;
	}
	public static bool isDirt() 
	{
		if (e.dirt) {
			e.dirt = false;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Returns the TileMap of the lowest-indexed registered layer, or null when none is registered.
	/// </summary>
	public static TileMap getMap() 
	{
		foreach(var l in e.layers)
		{
			if(l != null)
			{
				return l.GetComponent<MapLayer>().tileMap;
			}
		}
		return null;
	}
	
	void Update () {
	}
}
