/*
 * Every fifth frame, hides every tile of the area layer and then shows again only the tiles under
 * the footprint of the selected object's hunt cabin, so the highlight follows the selection. The
 * footprint is placed relative to the selected tile, using the cabin's own i, j offset and its
 * lines by cols size.
 */
using UnityEngine;

public class AreaMap : MonoBehaviour {
    public SimpleMapLayer areaMap;
    public TileMapLayer objectsMap;
    int delayIteration = 0;
    static int delay = 5;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

        // The post-increment lets the first frame run, since 0 % 5 is 0. After that only frames 5,
        // 10, 15 and so on run, so the refresh happens once every delay frames.
        if(delayIteration++ % delay != 0) {
            return;
        }
        for (int i = 0; i < areaMap.tileMap.lines; i++) {
            for (int j = 0; j < areaMap.tileMap.cols; j++) {
                areaMap.getObject(i, j).gameObject.SetActive(false);
            }
        }

        TileObject select = Manager.get().getSelect();

        if(select != null) {
            HuntCabinObject attr = select.GetComponent<HuntCabinObject>();

            if(attr != null) {
                for (int i = select.i - attr.i; i < select.i - attr.i + attr.lines; i++) {
                    for (int j = select.j - attr.j; j < select.j - attr.j + attr.cols; j++) {
                        if(areaMap.getObject(i, j) != null) {
                            areaMap.getObject(i, j).gameObject.SetActive(true);
                        }
                    }
                }
            }

        }
    }
}
