/*
 * Shows the graphics memory size on every tenth frame, starting with the first.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugGame : MonoBehaviour
{
    public Text memText;

    int i;

    void Update()
    {
        if ((i++) % 10 == 0)
        {
            memText.text = SystemInfo.graphicsMemorySize + " MB";
        }
    }
}
