/*
 * Describes missions: each lists monster quotas, optional extra conditions and one reward. valid
 * checks the player's monster stock and the rarity, one-of-each, special-monster and weapon-rank
 * conditions; process consumes the monsters and pays the reward. update rescales an authored
 * reward once from the monsters' start values unless a special condition keeps it as authored.
 * generate builds a seeded random mission with one to three distinct monsters whose quotas split a
 * value budget.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class MissionMonsterAttr
{
    public string name;
    public int quantity;
    public float minSize = -1;

    public void process()
    {
        MonsterAttrs.get(this.name).sub(this.quantity);
    }

    public bool valid()
    {
        // With the default minSize of -1, the size test passes for any size record above -1; the
        // comparison is strict.
        return MonsterAttrs.get(this.name).quantity >= this.quantity && MonsterAttrs.get(this.name).sizeRecord > this.minSize;
    }

    public float getValue()
    {
        // For example, a quantity of 3 and a start value of 50 give 150; update adds these up as
        // the mission value.
        return MonsterAttrs.getStartValue(this.name) * this.quantity;
    }
}

[Serializable]
public class MissionRewardAttr 
{
	public int value;
	public bool coin = false;

    [Space]
	public string itemName;
	public int itens;
    
    [Space]
    public int stars;

	public void process()
	{
        // Only one kind of reward is paid: a positive value takes precedence over stars, and stars
        // over the item; coin selects PremiumMoney rather than Money.
        if (value > 0)
        {
            if (!this.coin)
            {
                Money.add(this.value);
            }
            else
            {
                PremiumMoney.add(this.value);
            }
        }
        else if (stars > 0)
        {
            Stars.instance.addStars(stars, "Mission");
        }
        else
        {
			ItemsAttrs.get(this.itemName).add(this.itens);
		}
	}
}

[Serializable]
public class MissionAttrs
{
    public string nameText;
    public string text;
	public string descText;

	[Space]
	public MissionMonsterAttr[] monsters;
	public bool missionOneOfEach;

	[Space]
	public string specialMonster;
	public string specialMonsterName;
	public float specialMonsterBoost;

    [Space]
	public int missionWeapon = -1;
	public int missionAllRarity = -1;

    [Space]
    public MissionRewardAttr reward;

    public float rewardGain;
    bool updated =  false;

    public void process()
    {
		foreach (MissionMonsterAttr monster in monsters) 
		{
			monster.process ();
		}

        if (this.missionOneOfEach)
        {
            MonsterAttrs.removeOneOfEach();
        }

        reward.process();
    }

    public bool valid()
    {
		foreach (MissionMonsterAttr monster in monsters) 
		{
			if (!monster.valid ())
			{
				return false;
			}
		}

		if (this.missionAllRarity > 0 && !MonsterAttrs.allRarity (this.missionAllRarity)) 
		{
			return false;
		}

		if (this.missionOneOfEach && !MonsterAttrs.oneOfEach ()) 
		{
			return false;
		}

        if (!string.IsNullOrEmpty(this.specialMonster)) 
        {
            // When a special monster is set, the result depends only on whether it has been
            // collected, and the weapon-rank check below is not reached.
            return SecurePrefs.instance.hasKey("SpecialMonsterColected: "+this.specialMonsterName);
        }

        if (missionWeapon > 0 && !Globals.weapons.hasRank (this.missionWeapon)) 
        {
            return false;
        }

        return true;
    }

    public void update() 
    {
        // The flag makes the rescale happen once per instance, even though getMission calls this
        // every time.
        if (this.updated)
            return;

        // Missions with any special condition, or with a positive minSize on a monster, keep the
        // reward as authored.
        bool keepAuthoredReward = this.missionOneOfEach || this.missionAllRarity >= 0 || this.missionWeapon > 0 || !string.IsNullOrEmpty(this.specialMonster);
		float value = 0;
		foreach (MissionMonsterAttr monster in monsters) 
		{
			value += monster.getValue();
			if(monster.minSize > 0)
			{
				keepAuthoredReward = true;
			}
		}

		if (!keepAuthoredReward)
		{
            if(reward.value > 0)
            {
                if (reward.coin)
                {
                    // For example, a value of 150 with a rewardGain of 0.25 passes (int)187.5 =
                    // 187 to Money.getCoins.
                    reward.value = Mathf.CeilToInt(Money.getCoins((int)(value * (1 + this.rewardGain))));
                }
                else
                {
                    reward.value = Money.normalize(value * (1.75f + this.rewardGain));
                }
            }
            else if (reward.stars > 0)
            {
                // For example, a value of 150 with a rewardGain of 0.25 gives 375 / 333 ≈ 1.13,
                // rounded up to 2, then multiplied by Stars.instance.factor.
                reward.stars = Mathf.CeilToInt(value * (2.25f + this.rewardGain) / 333f) * Stars.instance.factor;
            }
		}

        this.updated = true;
    }

    public static MissionAttrs generate(int seed, float valueAmmount, float valuefactor) 
    {
        MissionAttrs mission = new MissionAttrs();

        // This sets Unity's global random seed, so the same seed replays the same draws and the
        // sequence also changes for any other code that uses Random.
        UnityEngine.Random.seed = seed;
        // The integer upper bound is exclusive, so n is 1, 2 or 3.
        int n = UnityEngine.Random.Range(1, 4);
		float value = 0;

		float [] rewards = new float[n];

		mission.monsters = new MissionMonsterAttr[n];

		//DISTRIBUI UM TANTO DE 'COIN'
		for (int i = 0; i < n; i++)
		{
            rewards[i] = valueAmmount / n;
		}

		//varia aleatoriamente
		for (int i = 0; i < n; i++)
		{
			// Each swap moves a random amount var between two shares and keeps their total:
			// 100/100/100 with pair (0, 2) and var 20 becomes 120/100/80.
			int j = UnityEngine.Random.Range (0, n);
			//se os índices forem diferentes
			if(i != j)
			{
				//sorteando o tanto que vai variar
				float var = UnityEngine.Random.Range(0, Mathf.Min(rewards[i],rewards[j])*0.5f-1);
				float troca = rewards[i];
				rewards[i] = rewards[j]+var;
				rewards[j] = troca-var;
			}
		}

		List <string> usedNames = new List <string> ();

		for(int i = 0; i < n; i++)
		{
			mission.monsters[i] = new MissionMonsterAttr();

			MonsterValues _monster = MonsterAttrs.getRandomMonster (2, 4);
			// Draws again until a name not used yet comes up, so every monster in the mission is
			// distinct.
			while (usedNames.Contains (_monster.name))
			{
				_monster = MonsterAttrs.getRandomMonster (2, 4);
				MonoBehaviour.print ("Duplicate Monster: " + _monster.name);
			}
			usedNames.Add (_monster.name);

            int v = MonsterAttrs.getRarity(_monster.rarity).value;
            mission.monsters[i].name = _monster.name;
            mission.monsters[i].minSize = -1;
            // The share is divided by the rarity value, clamped to 1..300 and rounded up: a share
            // of 120 with a value of 50 gives 2.4, so 3.
            mission.monsters[i].quantity = Mathf.CeilToInt(Mathf.Clamp(rewards[i] / v, 1, 300));

			// The reward comes from the rounded quotas rather than the shares: 3 × 50 with a
			// valuefactor of 1.5 adds 225.
			value += mission.monsters[i].quantity * v * valuefactor;
		}

		mission.reward = new MissionRewardAttr ();
		mission.reward.coin = false;
        mission.reward.value = Money.normalize(value);
		mission.reward.itemName = string.Empty;

        mission.nameText = "quest_generic";
        mission.text = "quest_generic_text";
        
        return mission;
    }
}
