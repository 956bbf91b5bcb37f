/*
 * Opens the mission dialog for an NPC button and releases the camera once the screen has closed.
 * show uses the static m set in Awake, builds the dialog from the mission at the button's index
 * and moves the camera to the button. Update notices when the screen goes inactive and then calls
 * unlockMove once.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionScreen : MonoBehaviour
{

    public DialogNPC dialog;
    public GameObject screen;

    private static MissionScreen m;

    void Awake()
    {
        m = this;
    }

    public static void show(DialogButton b)
    {
        m.screen.SetActive(true);
        // Marks that show opened the screen, so Update unlocks the camera only after a close that
        // followed a show.
        m.active = true;

        m.dialog.gameObject.SetActive(true);
        m.dialog.build(Globals.npcs.getMission(b.i), b.i);
        m.dialog.show();

        Vector3 pos = b.transform.position;

        MainCamera.moveToPos(pos);
    }

    public static void hide()
    {
        // Only deactivates the screen; Update then handles the camera unlock.
        m.screen.SetActive(false);
    }
    private bool active;
    // Use this for initialization
    void Start()
    {
        screen.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (!screen.activeSelf && active)
        {
            active = false;
            MainCamera.unlockMove();
        }
    }
}
