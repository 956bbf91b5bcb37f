/*
 * Keeps the castles set in the inspector, saves and loads each castle's availability flag through
 * SecurePrefs by array index, and answers lookups by name. Awake stores the instance in a static
 * field, which every static helper here reads. get loads the saved flags on its first call and
 * fills a name cache once, giving each castle its star count at that point.
 */
using System.Collections.Generic;
using Extensions;
using UnityEngine;

public class CastleAttrs : SaveLoad {
	public CastleValues[] castlesAttrs;
	private bool loaded;
	static Dictionary<string,CastleValues> castlesHash = new Dictionary<string,CastleValues>();
	public static CastleAttrs attrs;

	public static CastleValues get(string name){
		if(!attrs.loaded){
			attrs.load();
		}
		// The cache is filled only once. A duplicate castle name throws from Add, and an unknown
		// name throws at the lookup below.
		if(castlesHash.Count == 0){
			for (int i = 0; i < attrs.castlesAttrs.Length; i++) {
				var c = attrs.castlesAttrs[i];
				c.stars = c.noStars? 0: Stars.instance.getStars(c.isSpecial, c.value);
				castlesHash.Add(c.name, c);
			}
		}
		return castlesHash[name];
	}

	public static int countAvailables(){
		int count = 0;
		for (int i = 0; i < attrs.castlesAttrs.Length; i++) {
			if(attrs.castlesAttrs[i].avalible){
				count++;
			}
		}
		return count;
	}

	public static bool allAvailables(){
		return countAvailables() == attrs.castlesAttrs.Length;
	}

	public static CastleValues firstAvail(){
		for (int i = 0; i < attrs.castlesAttrs.Length; i++) {
			if(attrs.castlesAttrs[i].avalible){ 
				return attrs.castlesAttrs[i];
			}
		}
		return null;
	}

	void Awake () {
		CastleAttrs.attrs = this;
	}

	public override void save(){
		// Until load has run, the in-memory flags are still false, so saving is skipped to keep
		// the stored flags.
		if(!loaded)return;
		for (int i = 0; i < castlesAttrs.Length; i++) {
			SecurePrefs.instance.set ("castle" + (i) + ".a=", (castlesAttrs[i].avalible?1:0));
		}
	}

	public override void load(){
		loaded = true;
		for (int i = 0; i < castlesAttrs.Length; i++) {
			castlesAttrs[i].avalible = SecurePrefs.instance.getInt ("castle" + (i) + ".a=", 0) == 1 ? true : false;
		}
	}
}
