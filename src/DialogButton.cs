/*
 * Shows the new-dialog marker, and allows clicks, for NPC i only while that NPC has a mission and
 * the tutorial is done; a click opens the mission screen.
 */
using UnityEngine;

public class DialogButton : MonoBehaviour {
    public GameObject dialogNew;
    public int i;

    void OnEnable() {
        // Enabling makes this NPC the current one in the shared NPC state and refreshes the marker
        // at once.
        Globals.npcs.actualNPC = i;
        Update();
    }

    // Update is called once per frame
    void Update() {
        bool activeNew = Globals.npcs.anyMission(i) && TutorialManager.isFinish();
        GetComponent<Collider2D>().enabled = activeNew;
        if (dialogNew.activeSelf != activeNew) {
            dialogNew.SetActive(activeNew);
        }
    }

    void OnClick()
    {
        MissionScreen.show(this);
    }
}
