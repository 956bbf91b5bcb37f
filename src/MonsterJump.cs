/*
 * A monster that jumps on the map. When its animation has played once, it removes itself from its
 * tile layer and is destroyed; a click first starts a hunt for monsterName and then does the same
 * removal.
 */
using UnityEngine;

public class MonsterJump : MonoBehaviour {

    public string monsterName;
    public GameObject sprite;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update()
    {
        var anim = sprite.GetComponent<Animator>();
        // normalizedTime reaches 1 at the end of the first loop of the current state on layer 0.
        if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1) {

            TileMapLayer map = (TileMapLayer)this.GetComponent<TileObject>().map;
            map.removeObject(this.GetComponent<TileObject>());

            Destroy(gameObject);
        }
    }
    
    public void OnClick()
    {
        MonsterCatchManager.startHunt(monsterName);

        TileMapLayer map = (TileMapLayer)this.GetComponent<TileObject>().map;
        map.removeObject(this.GetComponent<TileObject>());
        Destroy(this.gameObject);
    }
}
