/*
 * Limits how often reward containers spawn. An unscaled timer arms canSpawn after spawnDelay
 * seconds, and getSpawn hands out one random reward and disarms it. instance is set in Awake, so
 * the static methods need this component to have woken first.
 */
using UnityEngine;

public class ContainerManager : MonoBehaviour {

    public TileObject containerBase; 
    public MissionRewardAttr[] rewards;

    public float spawnDelay;
    static ContainerManager instance;

    int lastMap = 0;
    bool canSpawn = false;
    float t;

    // Use this for initialization
    void Awake() {
        instance = this;
    }
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        t += Time.unscaledDeltaTime;

        // Unscaled time keeps the countdown running whatever the time scale is.
        canSpawn = t > spawnDelay;
	}

    public static MissionRewardAttr getSpawn() {
        // No reward is handed out until the tutorial is finished. The timer keeps running
        // meanwhile, so a spawn is ready as soon as the tutorial ends.
        if (instance.canSpawn && TutorialManager.isFinish()) {
            print("Generated Container!");
            instance.canSpawn = false;
            instance.t = 0;
            return instance.rewards[Random.Range(0, instance.rewards.Length)];
        }
		return null;
    }
    
    public static TileObject getContainerBase() {
        return instance.containerBase;
    }

    public static void collected(Container container) {
        container.reward.process();
        RewardScreen.show(TextLang.get("found"), container.reward, Color.black, Color.white);
    }
}
