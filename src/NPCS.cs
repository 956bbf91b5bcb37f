/*
 * Singleton that holds every NPC and its mission progress. getMission returns the authored mission
 * at actualMission, rescaling its reward once; past the end of the list it returns a mission
 * generated from the NPC's seed, cached until a new seed is drawn. process completes a mission,
 * advances the index or reseeds, and clears acceptance. save and load keep each NPC's index,
 * acceptance and seed by array position, and save does nothing before load.
 */
using UnityEngine;

public class NPCS : SaveLoad 
{
	public static NPCS instance;
	public NPC [] npcs;
	public int actualNPC = 0;

	private bool loaded;
	
	// Use this for initialization
	void Awake () 
	{
        instance = this;
	}

	public void process(int npc) 
	{
        MissionAttrs m = getMission(npc);
        if (m == null)
        {
            return;
        }
        m.process();

        // The index can reach missions.Length, which switches getMission to generated missions;
        // from then on each completion draws a new seed.
        if (this.npcs[npc].actualMission < this.npcs[npc].missions.Length)
        {
			this.npcs[npc].actualMission++;
		}
		else
		{
			this.anotheMission(npc);
		}

		this.npcs [npc].accept = false;
	}

	public bool valid(int npc)
    {
        MissionAttrs m = getMission(npc);
        if (m == null)
        {
            return false;
        }

        // forceMissionPass makes any NPC that has a mission count as complete.
        if (!Globals.get().forceMissionPass)
        {
            return m.valid();
        }
        return true;
    }

    public MissionAttrs getMission(int npc)
    {
        if (this.npcs[npc].actualMission >= this.npcs[npc].missions.Length)
        {
            if (!this.npcs[npc].hasRngMission)
            {
                this.npcs[npc].rngMission = MissionAttrs.generate(this.npcs[npc].rngSeed, this.npcs[npc].valueAmmount, this.npcs[npc].valuefactor);
                this.npcs[npc].hasRngMission = true;
            }
            return this.npcs[npc].rngMission;
        }

        MissionAttrs mission = this.npcs[npc].missions[this.npcs[npc].actualMission];
        mission.update();
        return mission;
    }

    public bool getSpecialMonster(string monster, out string name, out float boost)
    {
        name = string.Empty;
        boost = 0;

        for (int i = 0; i < this.npcs.Length; i++)
        {
            // This can generate and cache a random mission for any NPC that is past its list.
            MissionAttrs m = this.getMission(i);
            // The first accepted mission, in NPC order, that targets this monster and is not yet
            // complete supplies the name and boost.
            if (m.specialMonster != null && m.specialMonster.Equals(monster) && !m.valid() && this.npcs[i].accept)
            {
                name = m.specialMonsterName;
                boost = m.specialMonsterBoost;
                return true;
            }
        }
        return false;
    }

    public bool anyMission(int npc)
    {
        return true;
    }

    public void anotheMission(int npc)
    {
        this.npcs[npc].accept = false;
        // Clearing the flag makes the next getMission generate a fresh mission from the new seed;
        // the integer upper bound is exclusive.
        this.npcs[npc].hasRngMission = false;
        this.npcs[npc].rngSeed = Random.Range(0, 9999999);
    }

	public override void save()
    {
        if (!loaded)
            return;

		SecurePrefs.instance.disableUpload();
		for(int i = 0; i < this.npcs.Length; i++)
		{
			SecurePrefs.instance.set("actualMission"+i, this.npcs[i].actualMission);
			SecurePrefs.instance.set("accept"+i, this.npcs[i].accept ? 1 : 0);
            SecurePrefs.instance.set("missionSeed" + i, this.npcs[i].rngSeed);
		}
		SecurePrefs.instance.enableUpload();
	}
	public override void load() 
	{
		SecurePrefs.instance.disableUpload();
        for (int i = 0; i < this.npcs.Length; i++)
        {
            this.npcs[i].actualMission = SecurePrefs.instance.getInt("actualMission" + i, 0);
            this.npcs[i].accept = SecurePrefs.instance.getInt("accept" + i, 0) == 1 ? true : false;
            this.npcs[i].rngSeed = SecurePrefs.instance.getInt("missionSeed" + i, 0);
            // Cleared so that any generated mission is rebuilt from the loaded seed.
            this.npcs[i].hasRngMission = false;
        }
		SecurePrefs.instance.enableUpload();

		loaded = true;
	}
}
