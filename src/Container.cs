/*
 * A collectable reward box: a click hands its reward to ContainerManager to apply and show,
 * removes the box from its tile layer and destroys it.
 */
using UnityEngine;

public class Container : MonoBehaviour {
	[HideInInspector]
    public MissionRewardAttr reward;

	void Update() {

	}

    public void OnClick() {
        ContainerManager.collected(this);
		TileMapLayer map = (TileMapLayer)this.GetComponent<TileObject>().map;
		map.removeObject(this.GetComponent<TileObject>());

        Destroy(gameObject);
    }
}
