/*
 * Fills a reward widget from a MissionRewardAttr by choosing which icons to show and what the
 * label and quantity read. A stars value takes over the label, the value picks the money or coin
 * icon by the coin flag, and an item name loads its sprite and shows the quantity view.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanreNo {
    public class Reward : MonoBehaviour
    {
        public Text valueText;
        public Image moneyImage;
        public Image coinImage;
        public Image starImage;
        public Image itemImage;
        public GameObject quantityView;
        public Text quantityText;
        public void build(MissionRewardAttr r)
        {
            // With stars 3 and value 500 the label reads "3 xp", yet the money or coin icon below
            // still shows, because those icons depend only on value.
            valueText.text = r.stars > 0 ? r.stars.ToString() + " xp" : Money.getFormated(r.value);
            valueText.gameObject.SetActive(r.value > 0 || r.stars > 0);

            moneyImage.gameObject.SetActive(r.value > 0 && !r.coin);
            coinImage.gameObject.SetActive(r.value > 0 && r.coin);

            starImage.gameObject.SetActive(r.stars > 0);

            if (!string.IsNullOrEmpty(r.itemName))
            {
                // The sprite is set only when a name exists; with no name the image keeps its old
                // sprite but is hidden below.
                itemImage.sprite = ItemsAttrs.get(r.itemName).spriteUI;
            }

            itemImage.gameObject.SetActive(!string.IsNullOrEmpty(r.itemName));
            // The quantity text is written even when the quantity view is hidden.
            quantityText.text = r.itens.ToString();
            quantityView.SetActive(!string.IsNullOrEmpty(r.itemName));
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
