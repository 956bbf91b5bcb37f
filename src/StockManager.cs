/*
 * Drives monster prices as a market. Each monster has a base price (its rarity's value plus its
 * own start value) and a multiplier kept between 0.5 and 2, and its shown value is floor(base ×
 * multiplier). Every autoVarInterval seconds, random drift moves small amounts of multiplier
 * between monsters of the same rarity that are not fixed-price. On every tenth frame, a drop in a
 * monster's quantity moves multiplier away from it to known monsters of the same rarity. load must
 * run before Update, because it allocates the arrays.
 */
using UnityEngine;

public class StockManager : SaveLoad
{
    private static int delay = 10;

    // Auto var :
    public float autoVarInterval = 1;
    public int autoVarSwaps = 10;
    public float autoVarFactor = 0.01f;

    // Sell var :
    public float sellVarFactor = 0.01f;

    private float[] startValue;
    private float[] multValue;
    private int[] lastQuantity;

    private int delayIteration;

    private bool change;

    private float t;

    private bool loaded;

    public override void Update()
    {

        base.Update();

        if (MultiplayerSocial.instance.isView())
        {
            return;
        }

        t += Time.unscaledDeltaTime;
        if (t > autoVarInterval)
        {
            updateValues();
            t = 0;
        }

        // The post-increment runs the sales check only on frames where the counter is 0, 10, 20
        // and so on.
        if (delayIteration++ % delay != 0)
        {
            return;
        }

        for (int i = 0; i < MonsterAttrs.attrs.monstersAttrs.Length; i++)
        {
            // load sets lastQuantity to -1, so the first pass only records quantities and never
            // counts a drop, provided quantities are not negative.
            if (!MonsterAttrs.attrs.monstersAttrs[i].fixedPrice && MonsterAttrs.attrs.monstersAttrs[i].quantity < lastQuantity[i])
            {

                for(int j = 0; j < 3; j++){
                    // v is recomputed for each of the three transfers. Example: a drop from 5 to 3
                    // with a base of 100 gives 2 × 100 × 0.33 = 66, and sellVarFactor 0.01 turns
                    // that into 0.66 before getVar.
                    float v = (lastQuantity[i] - MonsterAttrs.attrs.monstersAttrs[i].quantity) * startValue[i] * 0.33f;

                    int n = Random.Range(0, MonsterAttrs.attrs.monstersAttrs.Length);
                    int p = 0;
                    // A partner is used only if the first draw or one of the next 24 redraws finds
                    // it. The post-increment leaves p at 25 or above otherwise, and then the
                    // transfer is skipped.
                    while ((n == i || !MonsterAttrs.attrs.monstersAttrs[n].know 
                        || MonsterAttrs.attrs.monstersAttrs[n].fixedPrice
                        || MonsterAttrs.attrs.monstersAttrs[n].rarity != MonsterAttrs.attrs.monstersAttrs[i].rarity) 
                            && p++ < 25)
                    {
                        n = Random.Range(0, MonsterAttrs.attrs.monstersAttrs.Length);
                    }

                    if (p < 25)
                    {
                        // The sold monster loses multiplier and its partner gains it. getVar caps
                        // the amount so that the partner stays at or below 2 and the seller at or
                        // above 0.5.
                        v = getVar(n, i, v * sellVarFactor);
                        multValue[i] -= v;
                        multValue[n] += v;
                        change = true;
                    }
                }

            }
            lastQuantity[i] = MonsterAttrs.attrs.monstersAttrs[i].quantity;
        }
        if (change)
        {
            float monsterSum = 0;
            for (int i = 0; i < MonsterAttrs.attrs.monstersAttrs.Length; i++)
            {
                // Clamping and recomputing values happen only when a transfer occurred.
                multValue[i] = Mathf.Clamp(multValue[i], 0.5f, 2f);
                monsterSum += multValue[i];
                MonsterAttrs.attrs.monstersAttrs[i].value = Mathf.FloorToInt(startValue[i] * multValue[i]);
            }
            // Prints the mean multiplier. Transfers are zero-sum, so this mean moves away from its
            // starting level only through clamping.
            print("Monster value weight: " + monsterSum /MonsterAttrs.attrs.monstersAttrs.Length);
        }
        change = false;

    }

    // Automatic var
    private void updateValues() {
        // Each swap picks a monster that is not fixed-price, then a different monster of the same
        // rarity that is also not fixed-price, and moves up to autoVarFactor from the first to the
        // second.
        for (int s = 0; s < autoVarSwaps; s++)
        {
            float v = autoVarFactor;
            int i = Random.Range(0, MonsterAttrs.attrs.monstersAttrs.Length);
            while (MonsterAttrs.attrs.monstersAttrs[i].fixedPrice)
            {
                i = Random.Range(0, MonsterAttrs.attrs.monstersAttrs.Length);
            }
            int j = Random.Range(0, MonsterAttrs.attrs.monstersAttrs.Length);
            while (j == i || MonsterAttrs.attrs.monstersAttrs[j].fixedPrice 
                || MonsterAttrs.attrs.monstersAttrs[j].rarity != MonsterAttrs.attrs.monstersAttrs[i].rarity)
            {
                j = Random.Range(0, MonsterAttrs.attrs.monstersAttrs.Length);
            }

            v = getVar(j, i, v);
            multValue[i] -= v;
            multValue[j] += v;
            change = true;
        }
    }

    /// <summary>
    /// Here i receives the amount and j gives it. Example: with multValue[i] = 1.995 and var =
    /// 0.01, the amount shrinks to 0.005; if multValue[j] is 0.503, it shrinks further to 0.003.
    /// </summary>
    private float getVar(int i, int j, float var){

        if (multValue[i] + var > 2f)
        {
            var = 2f - multValue[i];
        }

        if (multValue[j] - var < 0.5f)
        {
            var = multValue[j] - 0.5f;
        }

        return var;
    }

    public override void save()
    {
        // Saving is skipped until load has filled the arrays.
        if (!loaded)
        {
            return;
        }
        for (int i = 0; i < MonsterAttrs.attrs.monstersAttrs.Length; i++)
        {
            SecurePrefs.instance.set("MF" + i, multValue[i]);
        }
    }

    public override void load()
    {
        multValue = new float[MonsterAttrs.attrs.monstersAttrs.Length];
        startValue = new float[MonsterAttrs.attrs.monstersAttrs.Length];
        lastQuantity = new int[MonsterAttrs.attrs.monstersAttrs.Length]; 

        for (int i = 0; i < MonsterAttrs.attrs.monstersAttrs.Length; i++)
        {
            multValue[i] = SecurePrefs.instance.getFloat("MF" + i, 1f);
        }

        for (int i = 0; i < MonsterAttrs.attrs.monstersAttrs.Length; i++)
        {
            MonsterValues m = MonsterAttrs.attrs.monstersAttrs[i];
            // rarity is 1-based, so rarity 1 reads monsterRarityAttrs[0].
            startValue[i] = MonsterAttrs.attrs.monsterRarityAttrs[m.rarity - 1].value + m.startValue;
            lastQuantity[i] = -1;
            MonsterAttrs.attrs.monstersAttrs[i].value = Mathf.FloorToInt(startValue[i] * multValue[i]);

        }
        change = true;
        loaded = true;
    }
}
