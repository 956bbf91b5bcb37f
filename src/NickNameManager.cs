/*
 * Shows the nickname panel only while show has been called and the label holds non-empty text,
 * checking every frame, so set and show can be called in any order.
 */
using UnityEngine;
using UnityEngine.UI;

public class NickNameManager : MonoBehaviour{
    public static NickNameManager instance;
    public Text name;
    public GameObject view;

    private bool active = false;

    void Awake(){
        instance = this;
    }

    public void set(string s){
        name.text = s;
    }

    public void show(){
        active = true;
    }

    public void hide(){
        active = false;
    }

    void Update(){
        if(!view.activeSelf && active && !string.IsNullOrEmpty(name.text)){
            view.SetActive(true);
        }

        if(view.activeSelf){
            if(!active || string.IsNullOrEmpty(name.text)){
                view.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Applies the visibility rule as soon as the component is enabled, without waiting for the
    /// next frame.
    /// </summary>
    void OnEnable(){
        Update();
    }
}
