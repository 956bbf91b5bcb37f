/*
 * Oscillates the object about its starting local position along offset, reaching plus or minus
 * offset at the sine's peaks.
 */
using UnityEngine;

public class ImportantAnim : MonoBehaviour
{
    public Vector3 offset = new Vector3();

    public float frequency = 0.0f;

    public bool unscaled;

    Vector3 start;

    void Start()
    {
        start = transform.localPosition;
    }

    void Update()
    {
        if (unscaled)
        {
            // normalized × magnitude equals offset, so the swing is offset × sin; the unscaled
            // branch keeps moving when the time scale is zero.
            transform.localPosition = start + offset.normalized * Mathf.Sin(Time.unscaledTime * frequency) * offset.magnitude;
        }
        else
        {
            transform.localPosition = start + offset.normalized * Mathf.Sin(Time.time * frequency) * offset.magnitude;
        }
    }
}
