/*
 * Each time it is enabled, puts pt on the SpriteRenderer when the system language is Portuguese
 * and en otherwise.
 */
using UnityEngine;

public class ImageLang : MonoBehaviour
{
    public Sprite pt;
    public Sprite en;

    void Start()
    {
    }

    void OnEnable()
    {
        if (Application.systemLanguage == SystemLanguage.Portuguese)
        {
            GetComponent<SpriteRenderer>().sprite = pt;
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = en;
        }
    }
}
