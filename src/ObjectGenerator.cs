using UnityEngine;

public class ObjectGenerator : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
