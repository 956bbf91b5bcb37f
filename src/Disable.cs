/*
 * Provides a public method that deactivates this GameObject; Start and Update are empty.
 */
using UnityEngine;

public class Disable : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    public void disable()
    {
        gameObject.SetActive(false);
    }
}
