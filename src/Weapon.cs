/*
 * Inspector data for one weapon: identity, sprite, price, day and night maxima, ranks and
 * animation; available is runtime state that Weapons saves and loads.
 */
using UnityEngine;
using System;

public class Weapon : MonoBehaviour 
{
	public string name,showName;
	public int id;
	public Sprite sprite;
    [NonSerialized]
	public bool available = false;
	public bool specialMoney = false;
	public int value = 0;
	public int dayMin,dayMax,nightMin,nightMax;
    public int rank, minRank;
	public int slashAnim;

    public TextLang desc;

	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
