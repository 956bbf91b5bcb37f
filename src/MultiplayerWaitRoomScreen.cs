/*
 * Switches the wait room label between searching and preparing. The exit button, which cancels
 * through MultiplayerBattleManager, is offered only while searching.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerWaitRoomScreen : MonoBehaviour
{
    public Text text;
    public GameObject exitButton;

    public void Find()
    {
        text.text = TextLang.get("waiting_players");
        exitButton.SetActive(true);
    }

    public void Prepare()
    {
        text.text = TextLang.get("preparing");
        exitButton.SetActive(false);
    }

    public void exit()
    {
        MultiplayerBattleManager.instance.cancel();
    }
}
