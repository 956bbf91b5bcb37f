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
        bool night = TimeSystem.isNight();

        if (night)
        {
            GetComponent<Animator>().Play(nightState);
        }
        else
        {
            GetComponent<Animator>().Play(dayState);
        }
    }
}
