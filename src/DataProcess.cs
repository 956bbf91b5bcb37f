/*
 * Counts every star the player has earned. It adds stars from each object resource times its
 * count, stars from each saved item under every floor and map prefix, and stars from every castle
 * the player owns.
 */
using UnityEngine;
using System.Collections.Generic;
public class DataProcess : MonoBehaviour {

	public static DataProcess instance;
	public string[] floorsPreNames;
	public string[] mapsPreNames;
	// Use this for initialization
	void Awake () {
		instance = this;
	}

	public int countStars()
	{
		int c = 0;
		Object[] objs = Resources.LoadAll ("Objects/Objects/");
		foreach (Object o in objs) {
			ItemAttrs i= ItemsAttrs.get(o.name);
			c+=i.stars*i.count;
		}
		List<string> s = getPreNames ();
		// Uploads are turned off only while the saved item keys are read, and are turned back on
		// before the castle count.
		SecurePrefs.instance.disableUpload ();
		foreach (string name in s) {
			// Each prefix stores a count n, and its items are named under indices 0 to n-1. For
			// example, n=3 reads ",0", ",1" and ",2".
			int n = SecurePrefs.instance.getInt (name + ".n=",0);
			for(int j=0;j<n;j++)
			{
				string sName = SecurePrefs.instance.getString (name+","+ j + ".name=","");
				c+=ItemsAttrs.get(sName).stars;
			}
		}
		SecurePrefs.instance.enableUpload ();
		for (int i = 0; i < CastleAttrs.attrs.castlesAttrs.Length; i++) {
			CastleValues v=CastleAttrs.get(CastleAttrs.attrs.castlesAttrs[i].name);
			if(v.avalible)c+=v.stars;
		}
		return c;
	}

	/// <summary>
	/// Returns the floor prefixes followed by the map prefixes, in a new list, so callers can
	/// change it without affecting the arrays.
	/// </summary>
	public List<string> getPreNames()
	{
		List<string> l = new List<string> (floorsPreNames);
		l.AddRange (mapsPreNames);
		return l;
	}
}
