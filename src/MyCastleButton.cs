/*
 * Shows the button only while a castle exists. A press opens the world menu only after the castle
 * bake has finished; a press before that does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyCastleButton : MonoBehaviour {
    public GameObject button;
    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update()
    {
        if ((Globals.castles.get() != null) != button.activeSelf)
        {
            button.SetActive(Globals.castles.get() != null);
        }
    }

    public void go()
    {
        if (Globals.castles.bakeFinished())
        {
            MenuManager.instance.goWorldMenu();
        }
    }

    /// <summary>
    /// Runs the check on enable, so the button state is right before the first frame.
    /// </summary>
    private void OnEnable()
    {
        Update();
    }

}
