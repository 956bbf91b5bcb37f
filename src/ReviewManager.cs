/*
 * Asks once for an app rating when this object is enabled, but only if the player isn't viewing
 * another player, has more than one castle available, and hasn't answered before.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReviewManager : MonoBehaviour{
    void OnEnable(){
        // Upload is suppressed so reading the Review flag isn't forwarded to the cloud save.
        SecurePrefs.instance.disableUpload();

        if(!MultiplayerSocial.instance.isView() && CastleAttrs.countAvailables() > 1 && SecurePrefs.instance.getInt("Review") == 0){
            AskManager.show(TextLang.get("rate"), gameObject);
        }

        SecurePrefs.instance.enableUpload();
    }

    void Yes(){
        Application.OpenURL("http://play.google.com/store/apps/details?id=com.solrilia.medievallife");

        SecurePrefs.instance.disableUpload();

        // Both answers store Review as 1, so the question is never asked again.
        SecurePrefs.instance.set("Review", 1);

        SecurePrefs.instance.enableUpload();
    }

    void No(){
        SecurePrefs.instance.disableUpload();

        SecurePrefs.instance.set("Review", 1);

        SecurePrefs.instance.enableUpload();
    }
}
