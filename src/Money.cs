/*
 * Tracks the soft currency, persisted through SaveLoad, and shows it with thousands separators
 * while the shown figure counts toward the real one in steps. The static add and remove methods
 * range-check, animate the change and report it to social and analytics. Balance milestones are
 * logged once each, because reached keeps the highest balance seen and is saved along with it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Money : SaveLoad
{
    public Text text;

    public ValueChangeAnim valuechange;

    int _money;

    public int max = 99999999;

    public float moneyPerCoin;

    int showMoney;

    int lastMoney;

    int reached;

    /// <summary>
    /// An out-of-range assignment is logged and resets the balance to 0 instead of clamping it.
    /// </summary>
    public int money
    {
        get
        {
            return _money;
        }
        set
        {
            if (value < 0 || value > max)
            {
                Analytics.LogException("Inconsistent data, coins count out of range!", false);

                _money = 0;
            }
            else
            {
                value = Mathf.Clamp(value, 0, max);
                _money = value;
            }
        }
    }

    static Money m;

    int lastShowMoney = -1;

    void Awake()
    {
        m = this;
        // Default before load, which falls back to the current value when nothing is stored.
        money = 12000;
        if (Globals.get().maxMoney)
        {
            money = 999999;
        }
        showMoney = money;
    }

    /// <summary>
    /// Guards save so the Awake default is never written over stored data before load runs.
    /// </summary>
    bool loaded;

    public override void Update()
    {
        base.Update();

        // Milestones are checked only when the balance changes, and each fires only while reached
        // is below it; a jump from 5000 to 200000 logs both 10000 and 100000.
        if (lastMoney != money)
        {
            if (money >= 10000 && reached < 10000)
            {
                Analytics.LogEvent("Money_Reached", "10000");
            }
            if (money >= 100000 && reached < 100000)
            {
                Analytics.LogEvent("Money_Reached", "100000");
            }
            if (money >= 1000000 && reached < 1000000)
            {
                Analytics.LogEvent("Money_Reached", "1000000");
            }
            if (money >= 10000000 && reached < 10000000)
            {
                Analytics.LogEvent("Money_Reached", "10000000");
            }

            if (money > reached)
            {
                reached = money;
            }

            lastMoney = money;
        }

        // The score is posted every frame, whether or not it changed.
        SocialController.instance.PostScore(0, money);

        if (lastShowMoney != showMoney)
        {
            string showtext = showMoney.ToString();
            text.text = showtext;
            // Inserts commas from the right every three digits, so 1234567 becomes 1,234,567.
            for (int i = showtext.Length - 3; i >= 1; i -= 3)
            {
                text.text = text.text.Insert(i, ",");
            }
            lastShowMoney = showMoney;
        }

        // The step grows with the gap: 1 below 10, 2 from 10, 20 from 100, 200 from 1000 and 2000
        // from 10000; within one step it snaps to the real value, so a gap of 250 closes at 20 per
        // frame.
        int inc = 1;

        if (Mathf.Abs(money - showMoney) >= 10)
        {
            inc = 2;
        }
        if (Mathf.Abs(money - showMoney) >= 100)
        {
            inc = 20;
        }
        if (Mathf.Abs(money - showMoney) >= 1000)
        {
            inc = 200;
        }
        if (Mathf.Abs(money - showMoney) >= 10000)
        {
            inc = 2000;
        }
        if (money > showMoney + inc)
        {
            showMoney += inc;
        }
        else if (money < showMoney - inc)
        {
            showMoney -= inc;
        }
        else
        {
            showMoney = money;
        }
    }

    public override void save()
    {
        if (!loaded)
        {
            return;
        }

        SecurePrefs.instance.set("money", money);
        SecurePrefs.instance.set("money_reached", reached);
    }

    public override void load()
    {
        // The current balance serves as the default when no stored value exists.
        money = SecurePrefs.instance.getInt("money", money);
        reached = SecurePrefs.instance.getInt("money_reached", 0);
        showMoney = money;

        loaded = true;
    }

    public static string getFormated(int value)
    {
        string text = value.ToString();
        for (int i = text.Length - 3; i >= 1; i -= 3)
        {
            text = text.Insert(i, ",");
        }
        return text;
    }

    /// <summary>
    /// Rounds up to a multiple of 250, so 260 becomes 500 and 250 stays 250.
    /// </summary>
    public static int normalize(float v)
    {
        return Mathf.CeilToInt(v / 250) * 250;
    }

    /// <summary>
    /// A gain that would exceed max is dropped with no effect; t is passed on to the change
    /// animation.
    /// </summary>
    public static void add(int total, Transform t = null)
    {
        if (m.money + total > m.max)
        {
            return;
        }

        SocialController.instance.sendEvent("EVENT_ID_COINS_EARNED", (uint)total);

        m.valuechange.Animate(total, t);
        m.money += total;

        Analytics.logEarnCoins(total);
    }

    /// <summary>
    /// A removal that would go below zero is refused; name labels the spend in analytics.
    /// </summary>
    public static void remove(int total, Transform t, string name)
    {
        if (m.money - total < 0)
        {
            return;
        }

        SocialController.instance.sendEvent("EVENT_ID_COINS_SPENT", (uint)total);

        m.valuechange.Animate(-total, t);
        m.money -= total;

        Analytics.logSpentCoins(name, total);
    }

    public static bool canAdd(int total)
    {
        return m.money + total <= m.max;
    }

    public static bool canRemove(int total)
    {
        return m.money - total >= 0;
    }

    public static float get()
    {
        return m.money;
    }

    public static int getReached()
    {
        return m.reached;
    }
    
    /// <summary>
    /// Converts money to coins by dividing by moneyPerCoin; getFromCoins multiplies instead.
    /// </summary>
    public static float getCoins(int value)
    {
        return value / m.moneyPerCoin;
    }

    public static float getFromCoins(int coins)
    {
        return coins * m.moneyPerCoin;
    }

    /// <summary>
    /// Opens the given menu path unless a multiplayer view is active.
    /// </summary>
    public void click()
    {
        if (!MultiplayerSocial.instance.isView())
            MenuManager.instance.goDirect("2,6,0");
    }
}
