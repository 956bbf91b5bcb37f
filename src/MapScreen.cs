/*
 * Drives the map screen's three side panels, its action buttons and the multiplayer score header.
 * Each frame Update works out which panels have content from item counts and the weapon count,
 * drops mode back to 0 when the open panel has lost its content, then syncs every active state.
 * mode holds the open panel and is toggled by the select methods and reset by hide, selectNone,
 * hideButtons and OnEnable. The static instance set in Awake lets other screens hide or restore
 * the button row. OnEnable enters the map and, in multiplayer, starts the match; OnDisable leaves
 * the map and ends the match.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapScreen : MonoBehaviour
{

    /// <summary>
    /// Set in Awake. selectNone and hide need it set, while hideButtons and showButtons do nothing
    /// when it is null.
    /// </summary>
    public static MapScreen instance;

    public GameObject cabinsView;
    public GameObject weaponsView;
    public GameObject baitsView;

    public GameObject buttons;
    public GameObject cabinsButton;
    public GameObject weaponsButton;
    public GameObject baitsButton;
    public GameObject unloadButton;
    public GameObject sailButton;
    public GameObject exitButton;

    public GameObject mapNameView;
    public Text mapNameText;

    public Text youNameText;
    public Text opponentNameText;
    public Text youScoreText;
    public Text opponentScoreText;
    public Text timeText;

    public string[] huntCabinNames;
    public string[] baitsNames;
    
    /// <summary>
    /// 0 means no panel, 1 cabins, 2 weapons, 3 baits.
    /// </summary>
    private int mode = 0;
    /// <summary>
    /// Stays false through the first OnEnable, so that call skips its own Update; Start does that
    /// first Update instead.
    /// </summary>
    private bool enabledBefore = false;
    /// <summary>
    /// Captured from MultiplayerBattleManager in OnEnable. While set, cabins are never offered and
    /// the score and time texts are kept current.
    /// </summary>
    private bool multiplayer;

    private Vector3 pos0;
    private Vector3 pos1;
    

    void Awake()
    {
        MapScreen.instance = this;
    }

    // Use this for initialization
    void Start()
    {
        Update();
    }

    // Update is called once per frame
    void Update()
    {

        bool showCabins = false;
        // Cabins are offered only outside multiplayer and while the social view is not shown, and
        // only if some listed cabin item has a count above zero. The loop stops at the first one
        // found.
        if (!multiplayer && !MultiplayerSocial.instance.isView())
        {
            foreach (var h in huntCabinNames)
            {
                if (ItemsAttrs.get(h).count > 0)
                {
                    showCabins = true;
                    break;
                }

            }
        }

        // The weapons button needs at least two available weapons and no social view.
        bool weapons = Globals.weapons.countAvailable() > 1 && !MultiplayerSocial.instance.isView();

        bool showBaits = false;

        if (!MultiplayerSocial.instance.isView())
        {
            foreach (var h in baitsNames)
            {
                if (ItemsAttrs.get(h).count > 0)
                {
                    showBaits = true;
                    break;
                }
            }
        }
        
        // An open panel that has lost its content, such as when the last bait is used up, closes
        // here: mode falls to 0 and the mode 0 block below hides the panel in the same frame.
        if (mode == 1 && !showCabins)
            mode = 0;
        
        if (mode == 2 && !weapons)
            mode = 0;

        if (mode == 3 && !showBaits)
            mode = 0;

        // Each SetActive is guarded by an activeSelf check, so a call is made only when the state
        // actually changes.
        if (cabinsButton.activeSelf != showCabins)
            cabinsButton.SetActive(showCabins);

        if (weaponsButton.activeSelf != weapons)
            weaponsButton.SetActive(weapons);

        if (baitsButton.activeSelf != showBaits)
            baitsButton.SetActive(showBaits);
        

        if (mode == 0)
        {
            // Only a closing panel brings the buttons back, so a hideButtons, or the hide while a
            // match waits to start, lasts until showButtons.
            if (!buttons.activeSelf && (cabinsView.activeSelf || weaponsView.activeSelf || baitsView.activeSelf))
                buttons.SetActive(true);

            if (cabinsView.activeSelf)
                cabinsView.SetActive(false);

            if (weaponsView.activeSelf)
                weaponsView.SetActive(false);

            if (baitsView.activeSelf)
                baitsView.SetActive(false);
        }

        // In a panel mode only the chosen view may show, the other views go off, and the button
        // row is hidden.
        if (mode == 1)
        {
            if (cabinsView.activeSelf != showCabins)
                cabinsView.SetActive(showCabins);

            if (weaponsView.activeSelf)
                weaponsView.SetActive(false);

            if (baitsView.activeSelf)
                baitsView.SetActive(false);

            if (buttons.activeSelf)
                buttons.SetActive(false);

            

        }

        if (mode == 2)
        {
            if (cabinsView.activeSelf)
                cabinsView.SetActive(false);

            if (weaponsView.activeSelf != weapons)
                weaponsView.SetActive(weapons);

            if (baitsView.activeSelf)
                baitsView.SetActive(false);

            if (buttons.activeSelf)
                buttons.SetActive(false);

           
        }

        if (mode == 3)
        {
            if (cabinsView.activeSelf)
                cabinsView.SetActive(false);

            if (weaponsView.activeSelf)
                weaponsView.SetActive(false);

            if (baitsView.activeSelf != showBaits)
                baitsView.SetActive(showBaits);

            if (buttons.activeSelf)
                buttons.SetActive(false);
        }

        bool showUnload;

        // Unload shows only when a selected object exists, carries a HuntCabinObject and that
        // cabin reports complete().
        if (Manager.get() != null && Manager.get().getSelect() != null)
        {
            var c = Manager.get().getSelect().GetComponent<HuntCabinObject>();

            if (c != null && c.complete())
            {
                showUnload = true;
            }
            else {
                showUnload = false;
            }
        }
        else
        {
            showUnload = false;
        }

        if (unloadButton.activeSelf != showUnload)
            unloadButton.SetActive(showUnload);


        if (multiplayer)
        {
            // A text is rewritten only when its value changed since the last frame. The animation
            // gets the difference, so youScore going from 10 to 14 animates +4.
            if (MultiplayerBattleManager.instance.youScore != lastYouScore)
            {
                youScoreText.text = MultiplayerBattleManager.instance.youScore.ToString();
                youScoreText.GetComponent<ValueChangeAnim>().Animate(MultiplayerBattleManager.instance.youScore - lastYouScore, null);
                lastYouScore = MultiplayerBattleManager.instance.youScore;
            }

            if (MultiplayerBattleManager.instance.opponentScore != lastOpponentScore)
            {
                opponentScoreText.text = MultiplayerBattleManager.instance.opponentScore.ToString();
                opponentScoreText.GetComponent<ValueChangeAnim>().Animate(MultiplayerBattleManager.instance.opponentScore - lastOpponentScore, null);
                lastOpponentScore = MultiplayerBattleManager.instance.opponentScore;
            }


            if (MultiplayerBattleManager.instance.time != lastTime)
            {
                timeText.text = "Time: " + TimeSystem.getFormatedTime(MultiplayerBattleManager.instance.time);
                lastTime = MultiplayerBattleManager.instance.time;
            }
        }
        
    }

    /// <summary>
    /// Values shown as of the last frame. OnEnable seeds them, so entering the map does not animate
    /// the starting scores.
    /// </summary>
    private int lastYouScore;
    private int lastOpponentScore;
    private int lastTime;

    /// <summary>
    /// Unloads the selected object when it is a hunt cabin. complete() is not checked here; the
    /// button is shown only while it holds.
    /// </summary>
    public void unload()
    {
        if (Manager.get().getSelect() != null)
        {
            var c = Manager.get().getSelect().GetComponent<HuntCabinObject>();

            if (c != null)
            {
                c.unload();
            }
        }
    }

    public void selectCastles()
    {
        // Pressing the button of the open panel closes it (mode 0), and any other press opens this
        // panel. The views change on the next Update.
        if(mode != 1)
            mode = 1;
        else
            mode = 0;
    }

    public void selectWeapons()
    {
        if (mode != 2)
            mode = 2;
        else
            mode = 0;
    }

    public void selectBaits()
    {
        if (mode != 3)
            mode = 3;
        else
            mode = 0;
    }



    /// <summary>
    /// Like hide, this only clears mode; the panels close on the next Update.
    /// </summary>
    public static void selectNone()
    {
        instance.mode = 0;
    }

    

    public void hide()
    {
        instance.mode = 0;
    }

    /// <summary>
    /// Update runs before the row is hidden, because closing an open panel in the mode 0 block
    /// turns the row back on. Hiding it afterwards makes the hide stick until showButtons.
    /// </summary>
    public static void hideButtons()
    {
        if (instance != null)
        {
            MapScreen.selectNone();
            instance.Update();
            instance.buttons.SetActive(false);

        }
    }
    

    public static void showButtons()
    {
        if (instance != null)
        {
            instance.buttons.SetActive(true);
        }
    }
    private void OnEnable()
    {
        mode = 0;
        // Enters the map, which OnDisable leaves through exitMap.
        Globals.maps.showMap();

        multiplayer = MultiplayerBattleManager.instance.active;
        if (multiplayer)
        {

            lastYouScore = MultiplayerBattleManager.instance.youScore;
            lastOpponentScore = MultiplayerBattleManager.instance.opponentScore;
            lastTime = MultiplayerBattleManager.instance.time;

            youNameText.text = MultiplayerBattleManager.instance.youName;
            opponentNameText.text = MultiplayerBattleManager.instance.opponentName;

            youScoreText.text = MultiplayerBattleManager.instance.youScore.ToString();
            opponentScoreText.text = MultiplayerBattleManager.instance.opponentScore.ToString();
            timeText.text = "Time: " + TimeSystem.getFormatedTime(MultiplayerBattleManager.instance.time);

            // startMap runs only when multiplayer was active at enable. OnDisable pairs it with
            // endMap on the same captured flag.
            MultiplayerBattleManager.instance.startMap();

        }
            


        // In multiplayer the panel buttons stay hidden until the match starts.
        buttons.SetActive(!multiplayer);

        // The map name is set on every enable.
        mapNameText.text = Globals.maps.getMapName(); 
        
        Sun.setMode(0);
        MainCamera.resetSize();

        if (enabledBefore)
            Update();
        enabledBefore = true;

    }

    void OnDisable()
    {
        // showButtons undoes any hide left over from hideButtons or from the wait before a
        // multiplayer match.
        Globals.maps.exitMap();
        MapScreen.showButtons();
        // Uses the flag captured at enable, not the manager's current state.
        if(multiplayer)
            MultiplayerBattleManager.instance.endMap();

    }
}
