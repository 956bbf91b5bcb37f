/*
 * While enabled, makes every interactable Button whose position lies inside this RectTransform's
 * world rectangle non-interactable, and turns those same buttons back on when disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BlockArea : MonoBehaviour
{
    List<Button> buttons = new List<Button>();

    void OnEnable()
    {
        RectTransform t = GetComponent<RectTransform>();
        Vector3[] corners = new Vector3[4];
        Bounds bounds;

        t.GetWorldCorners(corners);

        // The box starts as a zero-size point at one corner and grows to cover all four, giving an
        // axis-aligned world box.
        bounds = new Bounds(corners[0], Vector3.zero);
        bounds.Encapsulate(corners[0]);
        bounds.Encapsulate(corners[1]);
        bounds.Encapsulate(corners[2]);
        bounds.Encapsulate(corners[3]);

        buttons.Clear();

        Button[] allbuttons = FindObjectsOfType<Button>();
        foreach (Button b in allbuttons)
        {
            // Only buttons that were interactable are recorded, so OnDisable does not switch on
            // ones that were already off.
            if (bounds.Contains(b.transform.position) && b.interactable)
            {
                buttons.Add(b);
                b.interactable = false;
            }
        }
    }

    void OnDisable()
    {
        foreach (Button b in buttons)
        {
            b.interactable = true;
        }
    }
}
