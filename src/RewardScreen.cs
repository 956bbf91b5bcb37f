/*
 * Shows a message with a reward widget through the static r set in Awake, so show needs Awake to
 * have run first. hide closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardScreen : MonoBehaviour
{
    public GameObject screen;
    public Text text;
    public Image background;
    public LanreNo.Reward reward;


    private static RewardScreen r;

    void Awake()
    {
        r = this;
    }

    public static void show(string str, MissionRewardAttr rw, Color backColor, Color textColor)
    {
        r.screen.SetActive(true);

        r.text.text = str;
        r.reward.build(rw);

    }

    public void hide()
    {
        screen.SetActive(false);
    }

}
