/*
 * Scrolls a roller horizontally with the day's time factor and shows a 12-hour label, rewriting
 * the text only when the hour changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DayNightHud : MonoBehaviour
{
    public float timeOffset;
    public float rollerWidth = 200;

    public GameObject roller;
    public Text text;

    int lastHour = -1;

    float lastT;

    void Start()
	{
	}

    void Update()
    {
        float t = TimeSystem.getTimeFactor();

        RectTransform roll = roller.GetComponent<RectTransform>();
        Vector3 pos = roll.localPosition;
        // Keeps y and z and sets x to (t − timeOffset) × rollerWidth; with t 0.75, offset 0.5 and
        // width 200, x is 50.
        roll.localPosition = pos.y * Vector3.up + pos.z * Vector3.forward + (t - timeOffset) * rollerWidth * Vector3.right;

        int hour = -1;
        bool am = false;

        // The first half of the factor is am: t 0.25 gives (int)6 + 1 = 7am, and t 0.75 gives
        // (int)(0.25 × 24) + 1 = 7pm.
        if (t < 0.5)
        {
            hour = (int)(t * 24) + 1;
            am = true;
        }
        else
        {
            hour = (int)((t - 0.5f) * 24) + 1;
            am = false;
        }

        if (hour != lastHour)
        {
            text.text = hour + (am ? "am" : "pm");

            lastHour = hour;
        }
    }
}
