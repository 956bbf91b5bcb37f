/*
 * Spawns a random cloud prefab on a random map row after a random wait, sending it from column 0
 * to the last column, or the other way when invert is set. Each spawn resets the timer and draws
 * the next wait between minInterval and maxInterval.
 */
using UnityEngine;

public class CloudGenerator : MonoBehaviour {
    public Cloud[] baseCloud;
    public TileMap map;
    public float minSpeed;
    public float maxSpeed;

    public float minInterval;
    public float maxInterval;

    public bool invert;

    float t;
    float delay;
    
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        t += Time.deltaTime;

        // delay starts at 0, so the first cloud appears on the first frame.
        if (t > delay) {
            generate();
        }
    }

    void generate() {
        Cloud c = Instantiate(baseCloud[Random.Range(0, baseCloud.Length)]).GetComponent<Cloud>();
        c.gameObject.SetActive(true);
        c.transform.SetParent(transform);
        int line = Random.Range(0, map.lines); 
        if(!invert) {
            // tileToOffset(0, 1) is the one-column step used as the travel direction; Cloud
            // normalises it.
            c.set(map.tileToPoint(line, 0), map.tileToPoint(line, map.cols), map.tileToOffset(0, 1), Random.Range(minSpeed, maxSpeed));
        } else {
            c.set(map.tileToPoint(line, map.cols), map.tileToPoint(line, 0), map.tileToOffset(0, -1), Random.Range(minSpeed, maxSpeed));
        }

        delay = Random.Range(minInterval, maxInterval);
        t = 0;
    }
}
