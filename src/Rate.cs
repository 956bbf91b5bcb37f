using UnityEngine;

/// <summary>
/// One step of BattleRate: shown with its sound when the rated value is at most p.
/// </summary>
[System.Serializable]
public class Rate
{
    public float p;
    public string text;
    public AudioSource sound;
}
