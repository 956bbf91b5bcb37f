/*
 * Marker component with empty methods; BlackWhiteGroup.set leaves the material of any Image or
 * Text carrying it unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class IgnoreBlackWhite : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
