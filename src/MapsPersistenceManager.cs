/*
 * Holds serialized per-map snapshots keyed by map name, in two sets: normal (mode 0) and aux (mode
 * 1). toBinary and concatData write into the active set. saveMapsData packs the active set into
 * one length-prefixed blob, and loadMapsData unpacks such a blob into a new dictionary. fromBinary
 * feeds each stream back through MapPersistence. Start snapshots every name DataProcess lists into
 * whichever set is active at that time.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

public class MapsPersistenceManager : MonoBehaviour{

	public static MapsPersistenceManager instance;

	/// <summary>
	/// 0 selects data and 1 selects auxData for toBinary, concatData and saveMapsData.
	/// </summary>
	int mode;
	Dictionary<string, MemoryStream> data = new Dictionary<string, MemoryStream>();
	Dictionary<string, MemoryStream> auxData = new Dictionary<string, MemoryStream>();

	void Awake () {
		instance = this;
	}

	void Start () {
		List<string> names = DataProcess.instance.getPreNames();
		foreach (string n in names)
		{
			toBinary(n);
		}
	}

	/// <summary>
	/// Only keys the active set lacks are added; existing snapshots win over incoming ones. Streams
	/// are stored as the same objects, not copied.
	/// </summary>
	public void concatData (Dictionary<string, MemoryStream> data) {
		Dictionary<string, MemoryStream> d = (mode == 0) ? this.data : auxData;
		foreach (KeyValuePair<string, MemoryStream> pair in data) {
			if (!d.ContainsKey (pair.Key)) {
				d [pair.Key] = pair.Value;
			}
		}
	}

	public void toBinary (string preName) {
		MemoryStream ms = new MemoryStream ();
		BinaryWriter f = new BinaryWriter (ms);
		MapPersistence.toBinary (f, preName);
		if (mode == 0) {
			data [preName] = ms;
		} else {
			auxData [preName] = ms;
		}
	}

	public void fromBinary (Dictionary<string, MemoryStream> data) {
		foreach (KeyValuePair<string, MemoryStream> pair in data) {
			BinaryReader f = new BinaryReader (pair.Value);
			MapPersistence.fromBinary (f, pair.Key);
		}
	}

	public MemoryStream saveMapsData () {
		MemoryStream ms = new MemoryStream ();
		BinaryWriter f = new BinaryWriter (ms);
		saveMapsData (f);
		// Rewound so the caller can read the packed blob from the start.
		ms.Seek (0, SeekOrigin.Begin);
		return ms;
	}

	/// <summary>
	/// Layout: entry count, then for each entry a length-prefixed key string, the byte length and
	/// the raw bytes. loadMapsData reads back in exactly this order. ToArray copies the whole
	/// stream whatever its position.
	/// </summary>
	public void saveMapsData (BinaryWriter f) {
		Dictionary<string, MemoryStream> d = (mode == 0) ? data : auxData;
		f.Write (d.Count);
		
		foreach (KeyValuePair<string, MemoryStream> pair in d) {
			byte[] array = pair.Value.ToArray ();
			f.Write (pair.Key);
			f.Write (array.Length);
			f.Write (array);
		}
	}

	/// <summary>
	/// Builds a fresh dictionary and leaves both stored sets untouched; the caller decides whether
	/// to merge it or apply it.
	/// </summary>
	public Dictionary<string, MemoryStream> loadMapsData (BinaryReader f) {
		Dictionary<string, MemoryStream> newData = new Dictionary<string, MemoryStream> ();
		int dataCount = f.ReadInt32 ();
		for (int i = 0; i < dataCount; i++) {
			string name = f.ReadString ();
			int length = f.ReadInt32 ();
			byte[] array = f.ReadBytes (length);
			MemoryStream ms = new MemoryStream (array);
			newData [name] = ms;
		}
		return newData;
	}

	public void editNormalData () {
		if (mode != 0) {
			print ("Maps: Enter normal mode");
			mode = 0;
		}
	}

	/// <summary>
	/// Entering aux mode discards any earlier aux snapshots. Returning to normal mode keeps them
	/// until aux mode is entered again.
	/// </summary>
	public void editAuxData () {
		if (mode != 1) {
			print ("Maps: Enter aux mode");
			auxData = new Dictionary<string, MemoryStream>();
			mode = 1;
		}
    }

	public bool isNormalMode(){
		return mode == 0;
	}
}
