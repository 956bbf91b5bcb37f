/*
 * Offers the restore-purchases button only on iPhone and shows a failure message when
 * ShopController.RestorePurchases returns false.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestorePurchases : MonoBehaviour
{
    public GameObject button;

    private void OnEnable()
    {

        button.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);

    }

    public void Press()
    {
        if (!ShopController.instance.RestorePurchases())
        {
            MsgManager.show(TextLang.get("restore_purchase_failed"), true);
        }
    }
}
