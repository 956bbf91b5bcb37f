/*
 * Fills a monster card from MonsterAttrs, either for the collection or for a battle. Build hides
 * the name and rarity frame behind placeholders until the monster is known, and shows the best
 * recorded size. BuildBattle always shows the name and frame, with an optional special name and
 * the given size. The day, night and size views are optional and are skipped when unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterView : MonoBehaviour
{

    public Text nameText;
    public Image spriteImage;
    public Image backImage;
    public Text sizeText;
    public Image layout;
    public Image dayImage;
    public Image nightImage;


    public Sprite unknowLayout;

    public void Build(string name)
    {

        var attrs = MonsterAttrs.get(name);
        var rarity = MonsterAttrs.getRarity(name);


        spriteImage.sprite = attrs.sprite;

        
        
        // An unknown monster shows "???" and the unknowLayout frame instead of its rarity frame.
        if (attrs.know)
        {
            nameText.text = TextLang.get("Monsters", ',', attrs.showName);
        }
        else
        {
            nameText.text = "???";
        }
        if(dayImage != null)
            dayImage.gameObject.SetActive(attrs.day);

        if (nightImage != null)
            nightImage.gameObject.SetActive(attrs.night);

        layout.sprite = attrs.know ? rarity.layoutSprite : unknowLayout;

        if (sizeText != null)
        {
            // The size shows only for a known monster with a positive maxSize, but the text is
            // built either way.
            sizeText.enabled = attrs.know && attrs.maxSize > 0;

            // Prints one decimal by truncating, not rounding. For example, 3.47 gives 3, then 0.47
            // times 10 cut to 4, so the text reads "3.4m".
            sizeText.text = TextLang.get("best_size") + "\n" + ((int)attrs.sizeRecord).ToString() + "." + ((int)((attrs.sizeRecord - (int)attrs.sizeRecord) * 10)).ToString() + "m";
        }
        Update();
    }


    public void BuildBattle(string name, string specialName, float size)
    {

        var attrs = MonsterAttrs.get(name);
        var rarity = MonsterAttrs.getRarity(name);


        spriteImage.sprite = attrs.sprite;

        // A null or empty specialName falls back to the localized monster name.
        if (string.IsNullOrEmpty(specialName))
        {
            nameText.text = TextLang.get("Monsters", ',', attrs.showName);
        }
        else
        {
            nameText.text = specialName;
        }
        if (dayImage != null)
            dayImage.gameObject.SetActive(attrs.day);

        if (nightImage != null)
            nightImage.gameObject.SetActive(attrs.night);

        layout.sprite =  rarity.layoutSprite;

        if (sizeText != null)
        {
            sizeText.enabled = true;

            // Same truncation as Build, with a colon and no line break. For example, 12.99 gives
            // "12.9m".
            sizeText.text = TextLang.get("size") + ":" + ((int)size).ToString() + "." + ((int)((size - (int)size) * 10)).ToString() + "m";
        }
        Update();
    }


    // Update is called once per frame
    void Update()
    {

    }
}
