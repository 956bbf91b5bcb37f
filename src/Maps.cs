/*
 * Keeps the catalogue of maps with their lock state and price, buys maps with Money, and loads a
 * map prefab from Resources by name. showMap(name) creates the map hidden and showMap() reveals it
 * later, so the named call must come first; exitMap destroys the map and unloads unused assets.
 * Lock flags are saved per array index in SecurePrefs, and save is skipped until load has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class Maps : SaveLoad {
    public MapValues[] mapsAttrs;
    Map map;
    bool loaded = false;
    Dictionary<string, MapValues> hash = new Dictionary<string, MapValues>();

    /// <summary>
    /// The lookup table is filled from mapsAttrs on the first miss; names must be unique across
    /// mapsAttrs because Dictionary.Add rejects duplicate keys.
    /// </summary>
    public MapValues get(string name) {
        if (!hash.ContainsKey(name)) {
            for (int i = 0; i < mapsAttrs.Length; i++) {
                MapValues attr = mapsAttrs[i];
                hash.Add(attr.name, attr);
            }
        }

        return hash[name];
    }
    public bool isLocked(string name) {
        return get(name).isLocked;
    }

    public int getPrice(string name) {
        return get(name).price;
    }

    public void buy(string name) {
        MapValues attr = get(name);
        // The price is checked before unlocking, so a map the player cannot afford stays locked
        // and only the failure sound plays.
        if (Money.canRemove(attr.price)) {
            attr.isLocked = false;
            Sounds.PlayBuySellSucess();
            Money.remove(attr.price, null, name);
        } else {
            Sounds.PlayBuySellFailed();
        }
    }

    public void showMap(string name)
    {
        // The prefab path is Objects/Maps/ plus the name, and the new instance starts inactive.
        map = (Instantiate(Resources.Load<GameObject>("Objects/Maps/" + name))).GetComponent<Map>();
        map.gameObject.SetActive(false);
    }

    public void exitMap() {
        if (map != null)
        {
            Destroy(map.gameObject);
            // Unloading after the destroy lets the map's assets be freed.
            Resources.UnloadUnusedAssets();
        }
    }

    public void showMap()
    {
        map.gameObject.SetActive(true);
    }
    
    public string getMapName()
    {
        return map.name;
    }
    
    public override void save() {
        if (!loaded) {
            return;
        }
        SecurePrefs.instance.disableUpload();
        for (int i = 0; i < mapsAttrs.Length; i++) {
            // Keys follow array position, for example maplocked2 for the third entry, so
            // reordering mapsAttrs moves saved lock states onto other maps.
            SecurePrefs.instance.set("maplocked" + i, (mapsAttrs[i].isLocked ? 1 : 0));
        }
        SecurePrefs.instance.enableUpload();
    }

    public override void load() {
        SecurePrefs.instance.disableUpload();
        for (int i = 0; i < mapsAttrs.Length; i++) {
            // The current flag is the default, so a map with no saved key keeps its inspector
            // setting.
            mapsAttrs[i].isLocked = SecurePrefs.instance.getInt("maplocked" + i, mapsAttrs[i].isLocked ? 1 : 0) == 1 ? true : false;
        }
        SecurePrefs.instance.enableUpload();
        loaded = true;
    }
}
