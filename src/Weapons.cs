/*
 * Owns the weapon array, a lookup by name built in Awake, and the index of the selected weapon.
 * Its queries give the selected weapon's day or night maximum, the number of available weapons,
 * the highest available rank, and whether a rank is owned. save and load keep each weapon's
 * availability and the selection in SecurePrefs, and save does nothing before load.
 */
using UnityEngine;
using System.Collections.Generic;

public class Weapons : SaveLoad 
{
	public Weapon [] weapons;
	public int actual;

	Dictionary <string,Weapon> weaponsHash;

	bool loaded = false;
	// Use this for initialization
	public void Awake () 
	{
		this.weaponsHash = new Dictionary<string,Weapon>();
		for(int i = 0; i < weapons.Length; i++)
		{
			// A later weapon with the same name replaces an earlier one; get(name) throws
			// KeyNotFoundException for a name that is not present.
			this.weaponsHash[this.weapons[i].name] = this.weapons[i];
		}
	}

	public override void Start ()
	{
		base.Start ();
		this.weapons [0].available = true;
	}

	public void select(int i)
	{
		actual = i;
	}

	public Weapon get() 
	{
		return this.weapons[this.actual];
	}

	public Weapon get(string name) 
	{
		return this.weaponsHash[name];
    }

	public int getMax()
	{
		// The maximum depends on the selected weapon and on TimeSystem.isNight at the moment of
		// the call.
		if (TimeSystem.isNight ())
			return this.weapons [this.actual].nightMax;
		else
			return this.weapons [this.actual].dayMax;
	}

    public int countAvailable()
    {
		int n = 0;
        foreach(var w in this.weapons)
        {
            if (w.available)
            {
                n++;
            }
        }
        return n;
    }

    public int maxRank()
    {
		// Returns 0 when no weapon is available.
		int n = 0;
        foreach(var w in this.weapons)
        {
            if (w.available)
            {
                n = Mathf.Max(n, w.rank);
            }
        }
        return n;
    }

    public bool hasRank(int rank)
    {
        for(int i = 0; i < this.weapons.Length; i++)
        {
            if (this.weapons[i].available && this.weapons[i].rank == rank)
            {
                return true;
            }
        }
        return false;
    }

    public override void save ()
    {
        if (!loaded)
            return;

		SecurePrefs.instance.disableUpload();
		for(int i = 0; i < weapons.Length; i++)
		{
			// Availability is keyed by array position, so reordering the weapons array moves saved
			// availability to different weapons.
			SecurePrefs.instance.set("weapon"+i+".a=", (weapons[i].available) ? 1 : 0);
		}
		SecurePrefs.instance.set("actual_weapon=", actual);
		SecurePrefs.instance.enableUpload();
	}

	public override void load ()
	{
		SecurePrefs.instance.disableUpload();
		for(int i = 0; i < weapons.Length; i++)
		{
			weapons[i].available = (SecurePrefs.instance.getInt("weapon"+i+".a=", 0) == 1) ? true : false;
        }
		actual = SecurePrefs.instance.getInt("actual_weapon=");
		SecurePrefs.instance.enableUpload();

		loaded = true;
	}
}
