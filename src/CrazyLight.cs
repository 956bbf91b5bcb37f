/*
 * At night, pulses the material's _Shadeless value and the alpha of a separate light sprite with a
 * sine of game time; by day both are zero.
 */
using UnityEngine;

public class CrazyLight : MonoBehaviour
{
    public SpriteRenderer light;

    float startLightAlpha;

    public float speed = 1;
    public float intensity = 1;

    void Start()
    {
        startLightAlpha = light.color.a;
    }

    void Update()
    {
        Renderer r = GetComponent<Renderer>();
        Color c = light.color;

        Material m = r.material;

        if (TimeSystem.isNight())
        {
            m.SetFloat("_Shadeless", Mathf.Max(0, Mathf.Sin(Time.time * speed) * intensity));
            // The negative half of the sine clamps to 0, so the light is off for half of each
            // cycle; the result scales the alpha captured in Start.
            c.a = Mathf.Clamp(Mathf.Sin(Time.time * speed) * intensity, 0, 1) * startLightAlpha;
        }
        else
        {
            m.SetFloat("_Shadeless", 0);
            c.a = 0;
        }

        light.color = c;
        r.material = m;
    }
}
