/*
 * Displays a price with a normal or special currency icon; buy charges a price from Money or from
 * PremiumMoney.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyView : MonoBehaviour
{

    public Image normalImage;
    public Image specialImage;
    public Text text;
    // Use this for initialization
    void Start()
    {
       
    }

    public void Build(bool special, int value)
    {
        // Either icon may be left unassigned, and is then skipped.
        if (normalImage != null)
            normalImage.gameObject.SetActive(!special);

        if (specialImage != null)
            specialImage.gameObject.SetActive(special);

        text.text = Money.getFormated(value);
    }

    /// <summary>
    /// Returns true only when the charge went through. With too little funds it shows a message and
    /// returns false, and nothing is charged. t reaches only the normal Money path, while name is
    /// passed to both paths.
    /// </summary>
    public static bool buy(bool special, int value, Transform t = null, string name = null)
    {
        if (!special)
        {
            if (Money.canRemove(value))
            {
                Sounds.PlayBuySellSucess();
                Money.remove(value, t, name);
                return true;
            }
            else
            {
                MsgManager.show(TextLang.get("no_money"), true);
            }
        }
        else
        {

            if (PremiumMoney.canRemove(value))
            {
                Sounds.PlayBuySellSucess();
                PremiumMoney.remove(value, name);
                return true;
            }
            else
            {
                MsgManager.show(TextLang.get("no_coins"), true);
            }
        }

        return false;
    }
}
