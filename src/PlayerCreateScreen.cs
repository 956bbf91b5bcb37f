/*
 * Checks a nickname and then either creates the multiplayer player or cancels creation. The screen
 * closes itself after either outcome, except when a name is rejected.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class PlayerCreateScreen : MonoBehaviour
{
    public InputField nickInput;

    public void confirm()
    {

        // Accepted names are 4 to 19 characters long and use only letters and underscores. For
        // example, "abc" is too short and "ab_cd" passes.
        if (nickInput.text.Length <= 3)
        {
            MsgManager.show(TextLang.get("short_name"), true);
        }
        else if (nickInput.text.Length >= 20)
        {
            MsgManager.show(TextLang.get("long_name"), true);
        }
        else if (!Regex.IsMatch(nickInput.text, @"^[a-zA-Z_]+$"))
        {
            MsgManager.show(TextLang.get("invalid_name"), true);
        }
        else
        {
            MultiplayerSocial.instance.createPlayer(nickInput.text);

            gameObject.SetActive(false);
        }

    }



    public void cancel()
    {

        MultiplayerSocial.instance.cancelCreate();

        gameObject.SetActive(false);
    }
}
