/*
 * One NPC's authored missions plus unserialized runtime state: the current mission index,
 * acceptance, and the seed and cached mission used after the list runs out.
 */
using UnityEngine;
using System;

[Serializable]
public class NPC 
{
	public Sprite sprite;
    public MissionAttrs[] missions;

    [NonSerialized]
	public int actualMission = 0;
	[NonSerialized]
	public bool accept;
	public int map;
    [NonSerialized]
    public bool hasRngMission;
	[NonSerialized]
    public MissionAttrs rngMission;

    public float valueAmmount;
    [NonSerialized]
    public int rngSeed;
    public float valuefactor = 1f;

	public void show() 
	{
	}

	public void hide() 
	{
	}
}
