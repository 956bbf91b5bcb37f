using UnityEngine;

public class PlayAtNight : MonoBehaviour
{
    public string dayState;
    public string nightState;

    void Start()
    {
    }

    void Update()
    {
        if (TimeSystem.isNight())
        {
            GetComponent<Animator>().Play(nightState);
        }
        else
        {
            GetComponent<Animator>().Play(dayState);
        }
    }
}
