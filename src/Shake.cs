/*
 * On a call to shake, rotates the object about its local z axis in a decaying sine wobble,
 * starting from a captured rest rotation.
 */
using UnityEngine;

public class Shake : MonoBehaviour
{
    Quaternion restRotation = Quaternion.identity;

    float intensity;
    float frequency;
    float duration;

    float t;
    float speed;

    bool started;

    void Start()
    {
    }

    void Update()
    {
        t += Time.unscaledDeltaTime;

        if (t < duration)
        {
            transform.rotation = restRotation;
            // Angle is sin(t × frequency) × intensity × 22.5 degrees, shrinking linearly to 0 at
            // duration; intensity 1 peaks near 22.5 degrees.
            transform.Rotate(Vector3.forward, Mathf.Sin(t * frequency) * intensity * 22.5f * (1 - (t / duration)), Space.Self);
        }
    }

    public void shake(float i, float f, float d)
    {
        intensity = i;
        duration = d;
        frequency = f;

        t = 0;

        transform.rotation = restRotation;
    }

    /// <summary>
    /// The rest rotation is captured once, on the first enable, and moving t to duration stops any
    /// running shake.
    /// </summary>
    public void start()
    {
        if (!started)
        {
            restRotation = transform.rotation;
            started = true;
        }
        transform.rotation = restRotation;
        t = duration;
    }

    void OnEnable()
    {
        start();
    }
}
