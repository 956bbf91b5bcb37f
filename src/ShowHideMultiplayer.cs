/*
 * Switches between two sets of objects. The multiplayer set is active while a social view is open
 * (if social is set) or a battle is running (if battle is set); otherwise the normal set is
 * active.
 */
using UnityEngine;

public class ShowHideMultiplayer : MonoBehaviour
{
    public bool battle;
    public bool social;

    public GameObject[] normal;
    public GameObject[] multiplayer;

    void OnEnable()
    {
        // Applies the state on enable so the right set shows without waiting a frame.
        Update();
    }

	void Update()
    {
        // Does nothing until both managers exist, leaving every object as it is.
        if (MultiplayerSocial.instance == null || MultiplayerBattleManager.instance == null)
        {
            return;
        }

        if ((social && MultiplayerSocial.instance.isView()) || (battle && MultiplayerBattleManager.instance.active))
        {
            // SetActive is called only when the state differs, avoiding enable and disable
            // callbacks every frame; the outgoing set is hidden before the incoming one is shown.
            foreach (GameObject o in normal)
            {
                if (o.activeSelf)
                {
                    o.SetActive(false);
                }
            }

            foreach (GameObject o in multiplayer)
            {
                if (!o.activeSelf)
                {
                    o.SetActive(true);
                }
            }
        }
        else
        {
            foreach (GameObject o in multiplayer)
            {
                if (o.activeSelf)
                {
                    o.SetActive(false);
                }
            }

            foreach (GameObject o in normal)
            {
                if (!o.activeSelf)
                {
                    o.SetActive(true);
                }
            }
        }
	}
}
