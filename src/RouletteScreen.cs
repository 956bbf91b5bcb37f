/*
 * Runs a paid or ad-funded roulette spin and grants money according to where the wheel stops. show
 * opens the screen idle and hides the map buttons. buy or the ad reward calls startRoll, which
 * blocks back navigation and picks a target speed. Update then speeds the wheel up to that speed,
 * lets friction slow it to zero, reads the reward from the final angle, grants it and brings back
 * the buttons. After the screen closes, Update restores the map buttons once.
 */
using UnityEngine;
using UnityEngine.UI;

public class RouletteScreen : MonoBehaviour
{
    public GameObject screen;
    public Image roulette;
    public GameObject buttons;
    public MoneyView moneyView;

    /// <summary>
    /// Change in speed per second while spinning up; friction is the change per second while
    /// slowing down.
    /// </summary>
    public float accel;
    public float minSpeed = 1;
    public float maxSpeed = 2;
    public float friction = 1.0f;

    public int value;
    /// <summary>
    /// Read as 16 slots of 22.5 degrees each, so it needs at least 16 entries.
    /// </summary>
    public int[] rewards;

    private static RouletteScreen r;

    void Awake()
    {
        r = this;
    }

    float speed;
    float toSpeed;

    bool rolling;
    /// <summary>
    /// True while idle; Update moves the wheel only while it is false.
    /// </summary>
    bool finish;

    // Use this for initialization
    void Start()
    {
        moneyView.Build(false, value);

        startRotation = roulette.transform.localRotation;

        // Set far in the past so that the first ad spin passes the 120 second wait in video.
        lastVideoTime = -9999;

    }

    float rotation;
    float lastVideoTime;
    Quaternion startRotation;
    // Update is called once per frame
    void Update()
    {
        if (screen.activeSelf)
        {
            if (!finish)
            {
                if (rolling)
                {
                    
                    // The clamp moves speed toward 0 by at most friction times deltaTime, so speed
                    // lands exactly on 0 and never goes negative.
                    speed += Mathf.Clamp(0 - speed, -friction * Time.deltaTime, friction * Time.deltaTime);

                    if (speed <= 0)
                    {
                        var reward = new MissionRewardAttr();
                        // rotation only decreases, so -rotation wrapped into 0 to 360 picks a
                        // slot. For example, rotation -400 gives 40, and 40 / 22.5 = 1.77, so slot
                        // 1.
                        reward.value = rewards[(int)(Mathf.Repeat(-rotation, 360) / 22.5f)];

                        reward.process();

                        SocialController.instance.sendEvent("EVENT_ID_ROULETTE_REWARD",(uint)reward.value);

                        RewardScreen.show(TextLang.get("earned"), reward, Color.white, Color.black);

                        // Stops the loop, so the reward is granted once per spin.
                        finish = true;

                        buttons.SetActive(true);
                        MenuManager.instance.enableBack();

                    }
                }
                else
                {
                    // While not yet rolling, speed climbs toward toSpeed by at most accel times
                    // deltaTime; once it reaches toSpeed, friction takes over.
                    speed += Mathf.Clamp(toSpeed - speed, -accel * Time.deltaTime, accel * Time.deltaTime);

                    if (speed >= toSpeed)
                    {
                        rolling = true;
                    }
                }

                rotation -= speed;
                // The wheel is rebuilt from startRotation each frame rather than turned further,
                // so the transform always matches rotation exactly.
                roulette.transform.localRotation = startRotation;
                roulette.transform.Rotate(Vector3.forward, rotation);
            }
        }

        // active is set by show, so the map buttons come back once per opening.
        if (!screen.activeSelf && active)
        {
            active = false;
            MapScreen.showButtons();
        }

    }

    public void startRoll()
    {
        buttons.SetActive(false);
        speed = 0;
        // A random target between minSpeed and maxSpeed makes the length of each spin vary.
        toSpeed = Random.Range(minSpeed, maxSpeed); ;
        rolling = false;
        finish = false;
        MenuManager.instance.disableBack();
    }

    public void buy()
    {
        // Charges value from normal money and starts a spin; when funds are short, only a failure
        // sound plays.
        if (Money.canRemove(value))
        {
            Analytics.LogEvent("Roulette", "Spent_Coins", 0);


            Sounds.PlayBuySellSucess();
            Money.remove(value, null, "Roulette");

            startRoll();
        }
        else
        {

            Sounds.PlayBuySellFailed();
        }
    }

    public void video()
    {

        // An ad spin is allowed once per 120 unscaled seconds; lastVideoTime starts at -9999 so the
        // first is open.
        if (Time.unscaledTime - lastVideoTime < 120)
        {
            MsgManager.show(TextLang.get("video_wait"), true);
        }
        else
        {
            AdsManager.Show(gameObject);
        }
    }

    private void Reward()
    {
        // Sets lastVideoTime to now, which starts the 120 second wait, then starts a spin.
        Analytics.LogEvent("Roulette", "Watch_Video", 0);

        SocialController.instance.sendEvent("EVENT_ID_ROULETTE_VIDEO", 1);
        lastVideoTime = Time.unscaledTime;
        startRoll();
    }

    public static void show()
    {
        r.screen.SetActive(true);
        r.active = true;


        // Leaves the wheel still until a spin starts and puts it back at rotation 0.
        r.finish = true;
        r.rotation = 0;
        r.buttons.SetActive(true);
        r.roulette.transform.localRotation = r.startRotation;

        MapScreen.hideButtons();
    }

    public void hide()
    {
        screen.SetActive(false);
    }

    private bool active;
}
