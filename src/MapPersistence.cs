/*
 * Stores the placed tiles of one TileMapLayer in SecurePrefs as a count key plus seven keys per
 * tile (name, row, column, rotation and base colour channels), all prefixed with preName, and
 * rebuilds the layer from them on load. The static helpers work on the same key layout without a
 * layer: they convert it to and from a compact binary record, copy it to another prefix, or delete
 * it. Each method wraps its SecurePrefs work in disableUpload and enableUpload, and save then
 * passes the prefix to MapsPersistenceManager.toBinary.
 */
using System.IO;

public class MapPersistence : SaveLoad 
{
	public TileMapLayer map;

	public string preName;

	bool loaded = false;

    public override void save() 
	{
        // Skipped until load has run, so saving first does not overwrite the stored tiles.
        if (!loaded)
            return;

		System.Collections.Generic.List<TileObject> tiles = map.getObjects ();
		// Counted in a first pass so the count key matches the entries written; tiles with canSave
		// false are skipped and the stored indices stay contiguous.
		int savedCount = 0;
		for (int i = 0; i < tiles.Count; i++) 
		{
			if(tiles[i].canSave)
				savedCount++;
		}
		
		SecurePrefs.instance.disableUpload();
		SecurePrefs.instance.set(preName+".n=", savedCount);
		int j = 0;
		for(int i = 0; i < tiles.Count; i++)
		{
			if(tiles[i].canSave)
			{
				SecurePrefs.instance.set(preName+","+j+".name=", tiles[i].name);
				// The row i is stored as y and the column j as x; load passes them back in that
				// order as (y, x).
				SecurePrefs.instance.set(preName+","+j+".y=", tiles[i].i);
				SecurePrefs.instance.set(preName+","+j+".x=", tiles[i].j);
				SecurePrefs.instance.set(preName+","+j+".rotation=", tiles[i].rotation);
				SecurePrefs.instance.set(preName+","+j+".r=", tiles[i].getBaseColor().r);
				SecurePrefs.instance.set(preName+","+j+".g=", tiles[i].getBaseColor().g);
				SecurePrefs.instance.set(preName+","+j+".b=", tiles[i].getBaseColor().b);
				j++;
			}
		}
		
		SecurePrefs.instance.enableUpload();
		
		MapsPersistenceManager.instance.toBinary (preName);
	}
    public override void load() 
	{
		SecurePrefs.instance.disableUpload();
        
		int n = SecurePrefs.instance.getInt(preName+".n=", 0);
		for(int i = 0; i < n; i++)
		{
			string name = SecurePrefs.instance.getString(preName+","+i+".name=", string.Empty);
            ItemAttrs itemAttrs = ItemsAttrs.get(name);
			
			int x = SecurePrefs.instance.getInt(preName+","+i+".x=");
			int y = SecurePrefs.instance.getInt(preName+","+i+".y=");
			int rotation = SecurePrefs.instance.getInt(preName+","+i+".rotation=");
			// The three-argument Color constructor sets alpha to 1, so only the RGB channels
			// survive a save and load.
			UnityEngine.Color c = new UnityEngine.Color(SecurePrefs.instance.getFloat(preName+","+i+".r="), SecurePrefs.instance.getFloat(preName+","+i+".g="), SecurePrefs.instance.getFloat(preName+","+i+".b="));
			// Entries the layer rejects at that position are dropped, and the loop goes on to the
			// next index.
			if(map.validObject(itemAttrs.o.GetComponent<TileObject>(), y, x, rotation))
			{
				TileObject tile = UnityEngine.GameObject.Instantiate (itemAttrs.o).GetComponent<TileObject> ();
				tile.setBaseColor(c);
				map.placeObject (tile, y, x, rotation);
			}
		}

		SecurePrefs.instance.enableUpload();

		loaded = true;
	}

	/// <summary>
	/// Record layout: an Int32 count, then for each tile a length-prefixed name string, an Int16 x,
	/// an Int16 y, a rotation byte and three colour bytes; the casts truncate values outside those
	/// ranges.
	/// </summary>
	public static void toBinary(BinaryWriter f, string preName)
	{
		SecurePrefs.instance.disableUpload();

		int n = SecurePrefs.instance.getInt(preName+".n=", 0);
		f.Write(n);
		for(int i = 0; i < n; i++)
		{
			f.Write(SecurePrefs.instance.getString(preName+","+i+".name=", string.Empty));
			f.Write((short)SecurePrefs.instance.getInt(preName+","+i+".x="));
			f.Write((short)SecurePrefs.instance.getInt(preName+","+i+".y="));
			f.Write((byte)SecurePrefs.instance.getInt(preName+","+i+".rotation="));
			// Converting to Color32 turns each channel into a byte from 0 to 255, so a channel of
			// 0.2 is written as 51.
			UnityEngine.Color32 c = new UnityEngine.Color(SecurePrefs.instance.getFloat(preName+","+i+".r="), SecurePrefs.instance.getFloat(preName+","+i+".g="), SecurePrefs.instance.getFloat(preName+","+i+".b="));
			f.Write(c.r);
			f.Write(c.g);
			f.Write(c.b);
		}
		
		SecurePrefs.instance.enableUpload();
	}
	
	public static void fromBinary(BinaryReader f, string preName)
	{
		SecurePrefs.instance.disableUpload();

		// Reads fields in exactly the order toBinary writes them, with x before y.
		int n = f.ReadInt32();
		SecurePrefs.instance.set(preName+".n=", n);
		for(int i = 0; i < n; i++)
		{
			SecurePrefs.instance.set(preName+","+i+".name=", f.ReadString());
			SecurePrefs.instance.set(preName+","+i+".x=", (int) f.ReadInt16());
			SecurePrefs.instance.set(preName+","+i+".y=", (int) f.ReadInt16());
			SecurePrefs.instance.set(preName+","+i+".rotation=", (int) f.ReadByte());
			// Converting Color32 back to Color maps each byte to a 0–1 float, so 51 becomes 0.2
			// again; the 255 alpha is not stored.
			UnityEngine.Color c = new UnityEngine.Color32(f.ReadByte(), f.ReadByte(), f.ReadByte(), 255);
			SecurePrefs.instance.set(preName+","+i+".r=", c.r);
			SecurePrefs.instance.set(preName+","+i+".g=", c.g);
			SecurePrefs.instance.set(preName+","+i+".b=", c.b);
		}

		SecurePrefs.instance.enableUpload();
	}
	
	/// <summary>
	/// Writes entries by index under the destination prefix; any entries already under preName2
	/// beyond the new count stay in place.
	/// </summary>
	public static void copy(string preName, string preName2)
	{
		SecurePrefs.instance.disableUpload();

		int n = SecurePrefs.instance.getInt(preName+".n=", 0);

		SecurePrefs.instance.set(preName2+".n=",n);
		for(int i = 0; i < n; i++)
		{
			SecurePrefs.instance.set(preName2+","+i+".name=",SecurePrefs.instance.getString(preName+","+i+".name="));
			SecurePrefs.instance.set(preName2+","+i+".y=",SecurePrefs.instance.getInt(preName+","+i+".y="));
			SecurePrefs.instance.set(preName2+","+i+".x=",SecurePrefs.instance.getInt(preName+","+i+".x="));
			SecurePrefs.instance.set(preName2+","+i+".rotation=",SecurePrefs.instance.getInt(preName+","+i+".rotation="));
			SecurePrefs.instance.set(preName2+","+i+".r=",SecurePrefs.instance.getFloat(preName+","+i+".r="));
			SecurePrefs.instance.set(preName2+","+i+".g=",SecurePrefs.instance.getFloat(preName+","+i+".g="));
			SecurePrefs.instance.set(preName2+","+i+".b=",SecurePrefs.instance.getFloat(preName+","+i+".b="));
		}

		SecurePrefs.instance.enableUpload();
	}
	
	public static void delete(string preName)
	{
		SecurePrefs.instance.disableUpload();

		// The count is read before its key is deleted, because it decides how many indexed entries
		// are removed.
		int n = SecurePrefs.instance.getInt(preName+".n=", 0);
		SecurePrefs.instance.deleteKey(preName+".n=");
		for(int i = 0; i < n; i++)
		{
			SecurePrefs.instance.deleteKey(preName+","+i+".name=");
			SecurePrefs.instance.deleteKey(preName+","+i+".y=");
			SecurePrefs.instance.deleteKey(preName+","+i+".x=");
			SecurePrefs.instance.deleteKey(preName+","+i+".rotation=");
			SecurePrefs.instance.deleteKey(preName+","+i+".r=");
			SecurePrefs.instance.deleteKey(preName+","+i+".g=");
			SecurePrefs.instance.deleteKey(preName+","+i+".b=");
		}

		SecurePrefs.instance.enableUpload();
	}
}
