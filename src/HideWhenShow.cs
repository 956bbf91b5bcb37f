/*
 * While this object is enabled, o is hidden; on disable, o returns to the active state it had at
 * enable.
 */
using UnityEngine;

public class HideWhenShow : MonoBehaviour
{
    public GameObject o;

    bool lastActive;

    void OnEnable()
    {
        if (o != null)
        {
            lastActive = o.activeSelf;
            o.SetActive(false);
        }
    }

    void OnDisable()
    {
        if (o != null)
        {
            o.SetActive(lastActive);
        }
    }
}
