/*
 * Keeps its GameObject alive across scene loads; Update is empty.
 */
using UnityEngine;

public class Global : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
    }
}
