/*
 * Shows one monster goal of a mission: the monster's sprite and how many are still needed,
 * switched for a check mark once the goal is met.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionMonster : MonoBehaviour
{

    public GameObject quantity;
    public GameObject check;
    public Text quantityText;
    public Image image;


    // Use this for initialization
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void set(MissionMonsterAttr attr)
    {
        image.sprite = MonsterAttrs.get(attr.name).sprite;

        // The goal minus the count held. For example, a goal of 5 with 7 held gives -2, which
        // shows the check while the hidden text holds "-2".
        int remaining = attr.quantity - MonsterAttrs.get(attr.name).quantity;

        check.SetActive(remaining <= 0);
        quantity.SetActive(remaining > 0);

        quantityText.text = remaining.ToString();

    }
}
