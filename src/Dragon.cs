/*
 * Replaces a dragon's sprite with one loaded asynchronously from the Dynamic resources folder
 * under the same sprite name, and reports whether that load has finished. Awake records origin's
 * offset so that set can shift the dragon by it and change the sprite's sorting layer.
 */
using UnityEngine;

public class Dragon : MonoBehaviour {
    public string name;
    public GameObject origin;

    Vector3 offset;
    ResourceRequest loading;
    SpriteRenderer sprite;
    bool isLoaded = true;

    public void Awake() {
        offset = origin.transform.position - transform.position;
        sprite = GetComponentInChildren<SpriteRenderer>();
        if (sprite != null) {
            loading = Resources.LoadAsync<Sprite>("Dynamic/" + sprite.sprite.name);
        }
        // isLoaded stays false until Update sees the request done. Inactive objects count as
        // loaded, because inactive objects receive no Update.
        isLoaded = false;
    }
    
    public void set(string layerName) {
        transform.localPosition -= offset;
        sprite.sortingLayerName = layerName;
    }

    public void Update() {
        isLoaded = true;
        if(loading != null) {
            if (loading.isDone) {
                sprite.sprite = (Sprite)loading.asset;
            } else {
                isLoaded = false;
            }
        }
    }
    public bool loaded() {
        return isLoaded || !gameObject.activeSelf;
    }
}
