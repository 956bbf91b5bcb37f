/*
 * Searches players by name and lists the results. find saves the query and passes the players list
 * and a one-element finished array to MultiplayerSocial.findPlayers. Update polls that flag, and
 * when it is set, rebuilds the content area from players and clears the flag. The array gives the
 * search and this screen one shared reference through which completion is seen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PlayersFindScreen : MonoBehaviour
{

    public InputField inputText;
    public DataCloudItem itemBase;
    public Transform contentArea;
    public int n = 100;

    private int loadAt;
    private int startIndex = 0;
    private RectTransform r;
    private ScrollRect s;

    private List<PlayerInfo> players = new List<PlayerInfo>();
    private bool[] finished = new bool[1];

    public void Start()
    {
        SecurePrefs.instance.disableUpload();
        // The previous query is restored between disableUpload and enableUpload; find wraps its
        // write the same way.
        inputText.text = SecurePrefs.instance.getString("PlayersInput");

        SecurePrefs.instance.enableUpload();


        find();


    }

    private int getCenterIndex()
    {
        int numChilds = n * 3;
        float b = r.InverseTransformPoint(contentArea.GetChild(0).GetComponent<RectTransform>().position).y;
        float h = r.InverseTransformPoint(contentArea.GetChild(numChilds - 1).GetComponent<RectTransform>().position).y;

        return (int)((r.rect.center.y - b) / (h - b) * numChilds);
    }

    private void moveItemsToTop()
    {

        for (int i = 0; i <= n * 2 - 1; i++)
        {
            contentArea.GetChild(n + i).SetSiblingIndex(i);

        }
    }

    private void moveItemsToBotton()
    {

        for (int i = 1; i <= n * 2; i++)
        {

            contentArea.GetChild(n * 2 - i).SetSiblingIndex(n * 3 - i);

        }

    }

    public void Update()
    {
      
        // Every child is destroyed immediately, so childCount drops inside the loop and the while
        // ends. One item per player is then built.
        if (finished[0])
        {
            while (contentArea.childCount > 0)
            {
                DestroyImmediate(contentArea.GetChild(0).gameObject);
            }

            foreach (var p in players)
            {
                var item = Instantiate(itemBase.gameObject).GetComponent<DataCloudItem>();

                item.build(p);
                // The item is parented with false, so it keeps its local layout, and its scale is
                // then reset to 1.
                item.transform.SetParent(contentArea, false);
                item.transform.localScale = Vector3.one;
                item.gameObject.SetActive(true);
            }

            // Cleared after rebuilding, so the list is built once per finished search.
            finished[0] = false;

        }
    }

    public void find()
    {
        SecurePrefs.instance.disableUpload();
        SecurePrefs.instance.set("PlayersInput", inputText.text);
        SecurePrefs.instance.enableUpload();


        MultiplayerSocial.instance.findPlayers(inputText.text, players, finished);
    }
}
