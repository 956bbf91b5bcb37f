/*
 * Produces a trail behind o0: each frame it copies o0's sprites, colors, position and scale into
 * one of n pooled clones, shows that clone at full opacity and fades all clones over duration
 * seconds of unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;

public class Blur : MonoBehaviour
{
    public int n;

    public GameObject o0;

    CanvasGroup[] os;

    public float duration;

    void Start()
    {
        // The pool is built in Start and getFree reads os[0], so n must be at least 1.
        os = new CanvasGroup[n];
        for (int i = 0; i < n; i++)
        {
            GameObject go = Instantiate(o0);
            os[i] = go.AddComponent<CanvasGroup>();
            os[i].transform.SetParent(transform, false);
            os[i].gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Because blur runs first, the newest clone already loses one frame of fade in this same
        // Update.
        blur(o0);

        foreach (CanvasGroup o in os)
        {
            // With duration 0.5, a clone goes from alpha 1 to 0 in half a second.
            o.alpha -= Time.unscaledDeltaTime / duration;
            if (o.alpha <= 0)
            {
                o.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns an inactive clone if one exists, otherwise recycles the most faded clone, the one
    /// with the lowest alpha.
    /// </summary>
    CanvasGroup getFree()
    {
        float min = os[0].alpha;
        CanvasGroup best = os[0];

        foreach (CanvasGroup o in os)
        {
            if (!o.gameObject.activeSelf)
            {
                return o;
            }

            if (o.alpha < min)
            {
                min = o.alpha;
                best = o;
            }
        }

        return best;
    }

    void blur(GameObject o)
    {
        CanvasGroup g = getFree();

        // Images are paired by index, relying on each clone having the same hierarchy as o0, which
        // it was instantiated from.
        Image[] t = g.GetComponentsInChildren<Image>(true);
        Image[] v = o.GetComponentsInChildren<Image>(true);

        for (int i = 0; i < t.Length; i++)
        {
            t[i].sprite = v[i].sprite;
            t[i].color = v[i].color;
        }

        g.transform.position = o.transform.position;
        g.transform.localScale = o.transform.localScale;

        g.alpha = 1;

        g.gameObject.SetActive(true);
    }
}
