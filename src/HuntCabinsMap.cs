/*
 * Saves and restores each hunt trap's timer start in SecurePrefs, keyed by the map's persistence
 * prefix and the trap's tile, for example prefix + "huntCabin3,4.t=". OnEnable sets a restore flag
 * and the next Update carries out the restore. save does nothing while the flag is set, so stored
 * times are not overwritten by fresh ones first.
 */
using UnityEngine;

public class HuntCabinsMap : SaveLoad {
    public MapLayer map;

    bool restorePending = false;
    
    public override void Update() {
        if(restorePending) {
            // Uploads are paused for the whole batch of reads and switched back on afterwards.
            SecurePrefs.instance.disableUpload();
            for(int i = 0; i < map.tileMap.lines; i++) {
                for(int j = 0; j < map.tileMap.cols; j++) {
                    if(map.getObject(i, j) != null) {
                        HuntCabinObject attr = map.getObject(i, j).GetComponent<HuntCabinObject>();
                        if (attr != null) {
							// Times are stored as DateTime.ToBinary strings. A missing key falls
							// back to now, so a trap with no saved time starts with an empty bar.
							attr.t = System.DateTime.FromBinary(long.Parse(SecurePrefs.instance.getString(map.GetComponent<MapPersistence>().preName + "huntCabin" + i + "," + j + ".t=",
								System.DateTime.Now.ToBinary().ToString())));
                        }
                    }
                }
            }
            SecurePrefs.instance.enableUpload();
            restorePending = false;
        }
    }

    void OnEnable() {
        restorePending = true;
    }
    public override void save() {
        if(restorePending) {
            return;
        }
        SecurePrefs.instance.disableUpload();
        for (int i = 0; i < map.tileMap.lines; i++) {
            for (int j = 0; j < map.tileMap.cols; j++) {
                if (map.getObject(i, j) != null) {
                    HuntCabinObject attr = map.getObject(i, j).GetComponent<HuntCabinObject>();
                    if (attr != null) {
						SecurePrefs.instance.set(map.GetComponent<MapPersistence>().preName + "huntCabin" + i + "," + j + ".t=", attr.t.ToBinary().ToString());
                    }
                }
            }
        }
        SecurePrefs.instance.enableUpload();
    }

    public override void load() {
        
    }
}
