/*
 * Drives the castle edit screen. It keeps the floor buttons in step with the castle
 * Globals.castles currently returns, and switches between an items tab and a castles tab. While
 * another player's data is viewed, both tab buttons are hidden and the screen opens on the castles
 * tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyCastleManager : MonoBehaviour{
    public Manager manager;

    public FloorButtons floorButtons;
    public SelectButton itemsButton;
    public SelectButton castlesButton;

    public GameObject itemsView;
    public GameObject castlesView;

    public DynamicList itemsList;

    private Castle lastCastle;

    /// <summary>
    /// mode 0 is the items tab and 1 the castles tab. lastMode starting at -1 forces the first
    /// Update to refresh the tabs.
    /// </summary>
    private int downMode = 0, mode = 0, lastMode = -1;

    private bool lastAnyItem = false;

    // Update is called once per frame
    void Update(){
        var castle = Globals.castles.get();

        // When the current castle changes, the floor buttons are rebuilt for its layout and the
        // view returns to floor 0.
        if(lastCastle != castle){
            floorButtons.build(castle.hasUnderground, castle.floorsLayout);
            setFloor(0);

            // OnDisable sets the mode back to 0, and OnEnable to 1 again.
            Sun.setMode(1);

            lastCastle = castle;
        }

        bool anyItem = ItemsAttrs.anyItem(itemsList.names);

        // The tab UI is refreshed only when the mode or the presence of items has changed since
        // the last refresh.
        if(mode != lastMode || anyItem != lastAnyItem){
            itemsButton.gameObject.SetActive(!MultiplayerSocial.instance.isView());
            castlesButton.gameObject.SetActive(!MultiplayerSocial.instance.isView());

            if(mode == 0){
                itemsButton.select();
                itemsView.SetActive(true);
                castlesView.SetActive(false);
                // With no items, the items view stays hidden even though its tab is selected.
                itemsView.SetActive(anyItem);
            }else{
                castlesButton.select();
                itemsView.SetActive(false);
                castlesView.SetActive(true);
            }

            lastMode = mode;
            lastAnyItem = anyItem;
        }
    }

    public void setFloor(int f){
        var castle = Globals.castles.get();

        if(castle != null){
            castle.toEditMenu();
            castle.setFloor(f);

            floorButtons.set(f);
        }
    }

    void OnEnable(){
        var castle = Globals.castles.get();

        // Resetting these values guarantees the Update call below refreshes the tabs.
        lastAnyItem = false;
        lastMode = -1;

        if(!MultiplayerSocial.instance.isView()){
            showItems();
        }else{
            showCastles();
        }

        Update();

        floorButtons.build(castle.hasUnderground, castle.floorsLayout);
        setFloor(0);
        Sun.setMode(1);
    }

    void OnDisable(){
        Sun.setMode(0);
    }

    public void showItems(){
        mode = 0;
    }

    public void showCastles(){
        mode = 1;
    }
}
