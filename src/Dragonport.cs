/*
 * Keeps at most one Dragon instance at this object's position and rotation, under the same parent,
 * built from the ItemsAttrs entry for a name. set only swaps the instance, while replace also
 * returns one unit of stock to the old item, takes one from the new item and rebakes the castles.
 * Which dragon is present is stored under keys prefixed with preName, either in SecurePrefs or in
 * a DataHash, and save writes nothing until load has run once.
 */
using UnityEngine;

public class Dragonport : SaveLoad 
{
	public string preName;
    public string layerName;


    Dragon dragon;
	bool loaded = false;

	public Dragon get()
	{
		return this.dragon;
	}

	public void set(string name) 
	{
		// A repeated name returns without rebuilding; a null or empty name destroys the current
		// dragon and creates none.
		if(this.dragon != null)
		{
			if(this.dragon.name.Equals(name))
				return;

			DestroyImmediate (this.dragon.gameObject);
		}

		if(!string.IsNullOrEmpty(name))
		{
			ItemAttrs itemAttrs = ItemsAttrs.get(name);
			this.dragon = GameObject.Instantiate(itemAttrs.o).GetComponent<Dragon> ();
			this.dragon.transform.position = this.transform.position;
			this.dragon.transform.rotation = this.transform.rotation;
			this.dragon.transform.SetParent (this.transform.parent,true);
            this.dragon.set(this.layerName);
		}
	}

	public void replace(string name) 
	{
		if(this.dragon != null)
		{
			if(this.dragon.name.Equals(name))
				return;

            // Together with the decrement after instantiation, a swap moves one unit back to the
            // old item and one out of the new one.
            ItemsAttrs.get(this.dragon.name).count++;
            DestroyImmediate (this.dragon.gameObject);
		}

		if(!string.IsNullOrEmpty(name))
		{
			ItemAttrs itemAttrs = ItemsAttrs.get(name);
			this.dragon = GameObject.Instantiate(itemAttrs.o).GetComponent<Dragon> ();
			this.dragon.transform.position = this.transform.position;
			this.dragon.transform.rotation = this.transform.rotation;
			this.dragon.transform.SetParent (this.transform.parent,true);
            this.dragon.set(this.layerName);
			itemAttrs.count--;
		}

        Globals.castles.bakeCastle();
	}

    public override void save() 
	{
        if (!loaded)
            return;

		// The active flag is written even when there is no dragon, so a later load sees 0 and
		// leaves the slot empty.
		SecurePrefs.instance.set("dragon"+this.preName+".active=", this.dragon != null? 1:0);
		if(this.dragon != null)
		{
			SecurePrefs.instance.set("dragon"+this.preName+".name=", this.dragon.name);
		}
	}

    public override void load() 
	{
		loaded = true;
		if(SecurePrefs.instance.getInt("dragon"+this.preName+".active=", 0) == 1)
		{
			this.set(SecurePrefs.instance.getString("dragon"+this.preName+".name=", string.Empty));
		}
	}

    public override void saveRaw(DataHash data)
    {
        data.set("dragon" + this.preName + ".active=", this.dragon != null ? 1 : 0);
        if (this.dragon != null)
        {
            data.set("dragon" + preName + ".name=", this.dragon.name);
        }
    }
}
