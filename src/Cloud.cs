/*
 * Moves a cloud sprite in a straight line at constant speed, fading it in while it travels toward
 * a stop point and fading it out once past it, then destroying it when alpha reaches zero. set
 * must run before the first Update so that direction, speed and stop point exist, and it starts
 * the sprite fully transparent.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {
    public GameObject origin;
    public float alphaSpeed = 1;

    Vector2 maxPos;
    Vector2 dir;
    float speed;

    int layer;

    public void set(Vector2 pos, Vector2 maxPos, Vector2 dir, float speed) {
        // Subtracting origin's local position puts the origin child, not the root, at pos.
        transform.position = (Vector3)pos - origin.transform.localPosition;
        this.maxPos = maxPos;
        this.dir = dir.normalized;
        this.speed = speed;
        this.layer = layer;

        SpriteRenderer sprite = GetComponentInChildren<SpriteRenderer>();
        Color c = sprite.color;
        c.a = 0;
        sprite.color = c;
    }

    // Update is called once per frame
    void Update() {
        SpriteRenderer sprite = GetComponentInChildren<SpriteRenderer>();
        // The sorting order rises as y falls, one step per 0.5 units, so lower clouds draw in
        // front; for example, y = -3 gives order 6.
        sprite.sortingOrder = (int)(-transform.position.y / 0.5f);

        transform.position += (Vector3)dir * speed * Time.deltaTime;
        // A positive dot product means the cloud has moved past maxPos along its direction of
        // travel.
        if (Vector2.Dot((Vector2)transform.position - maxPos, dir) > 0) {
            Color c = sprite.color;
            c.a -= alphaSpeed * Time.deltaTime;
            sprite.color = c;
            if (c.a <= 0) {
                Destroy(gameObject);
            }
        } else {
            Color c = sprite.color;
            c.a = Mathf.Min(1, c.a + alphaSpeed * Time.deltaTime);
            sprite.color = c;
        }
    }
}
