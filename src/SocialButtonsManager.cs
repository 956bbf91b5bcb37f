/*
 * Switches between a button panel and a set of menus. Opening menu i hides the buttons, and Update
 * shows them again as soon as no menu is active. As a result, closing a menu by any route restores
 * the buttons.
 */
using UnityEngine;

public class SocialButtonsManager : MonoBehaviour
{
    public GameObject buttons;
    public GameObject[] menus;

    void Start()
    {

    }

    void Update()
    {
        if (!buttons.activeSelf)
        {
            bool show = false;
            foreach(GameObject g in menus){
                show |= g.activeSelf;
            }
            if (!show)
            {
                buttons.SetActive(true);
            }
        }
    }

    void OnEnable(){
        foreach(GameObject g in menus){
            g.SetActive(false);
        }
        buttons.SetActive(true);
    }

    /// <summary>
    /// i must be a valid index into menus.
    /// </summary>
    public void show(int i)
    {
        menus[i].SetActive(true);
        buttons.SetActive(false);
    }

    public void hide(int i)
    {
        menus[i].SetActive(false);
        buttons.SetActive(true);
    }
}
