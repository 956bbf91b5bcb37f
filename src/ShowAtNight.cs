/*
 * Each frame shows o at night, or by day when invert is set; with no o it toggles this object's
 * Renderer instead.
 */
using UnityEngine;

public class ShowAtNight : MonoBehaviour
{
    public GameObject o;
    public bool invert;

    void Start()
    {
    }

    void Update()
    {
        bool night = invert ? !TimeSystem.isNight() : TimeSystem.isNight();
        if (o == null)
        {
            GetComponent<Renderer>().enabled = night;
        }
        else
        {
            o.SetActive(night);
        }
    }
}
