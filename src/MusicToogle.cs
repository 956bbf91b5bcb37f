using UnityEngine;
using UnityEngine.UI;

public class MusicToogle : MonoBehaviour
{
	// Use this for initialization
	void Start () {

        GetComponent<Toggle>().isOn = Sounds.getMusic();

    }
	
	// Update is called once per frame
	void Update () {

        // The toggle is the source of truth; the music setting follows it each frame.
        if(Sounds.getMusic() != GetComponent<Toggle>().isOn)
        {
            Sounds.setMusic(GetComponent<Toggle>().isOn);
        }

    }
}
