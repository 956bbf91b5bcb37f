/*
 * Sets one color on this object's and its active children's Images and Texts; inactive children
 * are skipped because the lookups omit includeInactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorGroup : MonoBehaviour
{
    public void setColor(Color c)
    {
        Image[] images = GetComponentsInChildren<Image>();
        foreach (Image i in images)
        {
            i.color = c;
        }

        Text[] texts = GetComponentsInChildren<Text>();
        foreach (Text t in texts)
        {
            t.color = c;
        }
    }
}
