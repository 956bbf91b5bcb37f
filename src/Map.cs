/*
 * On its first Update, asks ContainerManager for a pending reward and, outside a multiplayer
 * battle and social viewing, drops a reward container on a random tile that the objects layer
 * accepts. The check runs once per map instance.
 */
using UnityEngine;

public class Map : MonoBehaviour {
    public new string name;
    public MapLayer objects;
    public int castleI;
    public int castleJ;
    public int castle2I;
    public int castle2J;
    public TileObject emptyTile;

    bool start = false;
    static int castleLines = 3;
    static int castleCols = 5;

    void Update() {
        if(!start) {
            // getSpawn is called before the multiplayer checks, so it disarms the spawn timer even
            // when no container gets placed.
            MissionRewardAttr attr = ContainerManager.getSpawn();
            if (!MultiplayerBattleManager.instance.active && !MultiplayerSocial.instance.isView() && attr != null) {
                int i = Random.Range(0, objects.tileMap.lines);
                int j = Random.Range(0, objects.tileMap.cols);
                int tries = 0;
                // There are up to 100 random picks, and tries reaches 100 only when every pick
                // failed, which the check below uses to skip placing.
                while (!objects.validObject(ContainerManager.getContainerBase(), i, j, 0) && tries++ < 99) {
                    i = Random.Range(0, objects.tileMap.lines);
                    j = Random.Range(0, objects.tileMap.cols);
                }

                if(tries < 100) {
                    TileObject tile = Instantiate(ContainerManager.getContainerBase()).GetComponent<TileObject>();

                    objects.placeObject(tile, i, j, 0);

                    tile.GetComponent<Container>().reward = attr;
                }
            }
            start = true;
        }
    }
}
