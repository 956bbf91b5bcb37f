/*
 * A timed notice showing a monster sprite and a count. Once fadeDelay seconds have passed since
 * Start, it plays the "End" animation state, and it destroys itself when that state has played
 * through.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticeItem : MonoBehaviour
{
    public Image image;
    public Text quantity;
    public float fadeDelay;

    private float startTime;

    public void build(string monsterName, int n)
    {
        image.sprite = MonsterAttrs.get(monsterName).sprite;
        quantity.text = n.ToString();
    }

    // Use this for initialization
    void Start()
    {
        startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        var animator = GetComponent<Animator>();
        if (Time.time - startTime > fadeDelay)
        {
            // Play is called only when the animator is not already in End, so End is not restarted
            // every frame.
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("End"))
            {
                GetComponent<Animator>().Play("End");
            }

        }

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("End"))
        {
            // normalizedTime reaches 1 at the end of one pass of the state, so the object is
            // removed once End has played fully.
            if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
            {
                Destroy(gameObject);
            }
        }

    }
}
