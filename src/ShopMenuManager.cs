/*
 * Shows a one-time shop hint when the shop menu opens outside view mode. The roll fires only for
 * rank 1 or higher. The stored flag is written between the disableUpload and enableUpload calls.
 */
using UnityEngine;

public class ShopMenuManager : MonoBehaviour {

    void OnEnable()
    {
        if (!MultiplayerSocial.instance.isView())
        {
            SecurePrefs.instance.disableUpload();
            // Range(0, 10) returns 0 to 9, so only 8 or 9 pass, which is 2 in 10, or 20%.
            if (UnityEngine.Random.Range(0, 10) > 7 && Stars.instance.rank >= 1)
            {
                if (SecurePrefs.instance.getInt("ShopMenuHint") == 0)
                {
                    SecurePrefs.instance.set("ShopMenuHint", 1);
                    MsgGoManager.show(TextLang.get("shop_buy_hint"), 2, 6, 1);
                }
            }
            SecurePrefs.instance.enableUpload();
        }
    }
}
