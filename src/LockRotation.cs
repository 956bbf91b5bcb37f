/*
 * Reapplies the world rotation captured in Start every frame, so parent rotation does not turn
 * this object.
 */
using UnityEngine;

public class LockRotation : MonoBehaviour
{
    Quaternion r;

    void Start()
	{
        r = transform.rotation;
    }
	
	void Update()
	{
        transform.rotation = r;
    }
}
