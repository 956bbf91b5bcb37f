/*
 * Groups buttons by groupName in a static registry, so selecting one shows its border and hides
 * the borders of every other button in the group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectButton : MonoBehaviour
{
    private static Dictionary<string, List<SelectButton>> hash = new Dictionary<string, List<SelectButton>>();

    public string groupName;

    public GameObject borderImage;

    // Use this for initialization
    void Start()
    {
        // The first button of a group creates that group's list.
        if (!hash.ContainsKey(groupName))
            hash[groupName] = new List<SelectButton>();

        hash[groupName].Add(this);
    }

    public void select()
    {
        if (hash.ContainsKey(groupName))
        {
            // Clears every border in the group, including this one, before this border is turned
            // on.
            foreach (var b in hash[groupName])
            {
                b.borderImage.SetActive(false);
            }
        }

        borderImage.SetActive(true);
    }

    private void OnDestroy()
    {
        // Removing the button on destroy keeps select from touching destroyed buttons.
        hash[groupName].Remove(this);
    }
}
