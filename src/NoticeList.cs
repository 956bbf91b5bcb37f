/*
 * Watches monster quantities and spawns a notice each time one rises. Start snapshots every
 * quantity. Every third frame, Update compares each quantity against the snapshot, adds a
 * NoticeItem child for each increase and then refreshes the snapshot.
 */
using UnityEngine;

public class NoticeList : MonoBehaviour
{

    public NoticeItem noticeBase;
    public int maxChilds;

    int[] lastQuantity;
    int delayIteration;
    const int delay = 3;


    // Use this for initialization
    void Start()
    {


        // Indices follow the order of monstersAttrs, which Update relies on when it compares.
        lastQuantity = new int[MonsterAttrs.attrs.monstersAttrs.Length];
        for (int i = 0; i < MonsterAttrs.attrs.monstersAttrs.Length; i++)
        {
            lastQuantity[i] = MonsterAttrs.attrs.monstersAttrs[i].quantity;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // delayIteration counts frames, so with a delay of 3 only frames 0, 3, 6 and so on run the
        // scan.
        if (delayIteration++ % delay != 0)
            return;
        for (int i = 0; i < MonsterAttrs.attrs.monstersAttrs.Length; i++)
        {
            if (MonsterAttrs.attrs.monstersAttrs[i].quantity > lastQuantity[i])
            {
                var item = Instantiate(noticeBase).GetComponent<NoticeItem>();
                item.transform.SetParent(transform, true);
                item.gameObject.SetActive(true);

                item.build(MonsterAttrs.attrs.monstersAttrs[i].name, MonsterAttrs.attrs.monstersAttrs[i].quantity);

                // Child 0 is never trimmed, so at most maxChilds notices stay after it. The oldest
                // of them is destroyed at once, so childCount is already correct for the next
                // increase in this loop.
                if (transform.childCount > maxChilds + 1)
                {
                    DestroyImmediate(transform.GetChild(1).gameObject);
                }

            }
            // The snapshot also follows decreases, so a quantity that drops and then rises again
            // gets a new notice.
            lastQuantity[i] = MonsterAttrs.attrs.monstersAttrs[i].quantity;
        }

    }
}
