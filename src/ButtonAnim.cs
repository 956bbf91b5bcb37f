/*
 * On click, scales the object from its resting scale to toSize and back again over 2 × duration
 * seconds of unscaled time.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonAnim : MonoBehaviour, IPointerClickHandler
{
    public float toSize;
    public float duration;

    bool anim;
    Vector3 startScale;

    float t;
    
    void Start()
	{
	}
	
	void Update()
	{
        if (anim)
        {
            t += Time.unscaledDeltaTime;
            float f = t / duration;
            // Past the midpoint the factor mirrors back: with duration 0.2 and t 0.3, f goes from
            // 1.5 to 0.5, halfway back to rest.
            if (f > 1)
            {
                f = 2 - f;
            }
            transform.localScale = Vector3.Lerp(startScale, Vector3.one * toSize, f);
            if (t > duration * 2)
            {
                anim = false;
            }
        }
	}

    public void OnPointerClick(PointerEventData e)
    {
        anim = true;
        t = 0;
        // The resting scale is captured on the first click only; later clicks snap back to it
        // first, so a repeated click restarts cleanly.
        if (startScale == Vector3.zero)
        {
            startScale = transform.localScale;
        }
        else
        {
            transform.localScale = startScale;
        }
    }
}
