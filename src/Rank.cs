/*
 * Serializable holder for a star maximum, which lets Unity store it as a field inside components.
 */
using UnityEngine;

[System.Serializable]
public class Rank
{
    public int maxStars;
}
