/*
 * Checks owning, choosing, editing and saving castles through the game's own objects. Helpers mark
 * a castle owned and current, add inventory counts, and place or drag items onto a floor's
 * TileMapLayer; the tests then read cells back with getObject. Several tests restart on the same
 * data folder to prove that the castle choice, item cells, rotation, colour and dragon persist.
 * Layer and Place always act on the current castle, so a castle must be owned first, because
 * before that Globals.castles.get() is null.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Jobs 8-10: castle choice, castle editing, the dragon; the Castles and tile map rules.</summary>
public class CastleTests
{
    /// <summary>What the shop's buy does once paid: owned, then current.</summary>
    static void Own(string castle) => Game.Do(() => { CastleValues v = CastleAttrs.get(castle); v.avalible = true; Globals.castles.set(v.id); });

    /// <summary>
    /// Includes inactive children, so a floor's layer is found even while that floor is hidden.
    /// </summary>
    static TileMapLayer Layer(int floor) => Globals.castles.get().floors[floor].GetComponentInChildren<TileMapLayer>(true);

    static void Give(string item, int n) => Game.Do(() => ItemsAttrs.get(item).count += n);

    /// <summary>
    /// Instantiates the item's prefab and places it directly, skipping inventory counts. The placed
    /// object is captured inside the frame and returned after it.
    /// </summary>
    static TileObject Place(string item, int floor, int i, int j, int r = 0)
    {
        TileObject placed = null;
        Game.Do(() =>
        {
            placed = Object.Instantiate(ItemsAttrs.get(item).o).GetComponent<TileObject>();
            Layer(floor).placeObject(placed, i, j, r);
        });
        return placed;
    }

    [Fact]
    public void BoughtCastleIsCurrentAndSurvivesRestart()
    {
        Game.Start();
        Game.FinishTutorial();
        // Before any castle is owned, the current castle is null.
        Assert.Null(Globals.castles.get());
        Own("Keep");
        // The Keep's id is 1 and it has three floors; the Tower's id is 0, as later tests show.
        Assert.Equal(1, Globals.castles.actualCastle[0]);
        Assert.Equal(3, Globals.castles.get().floors.Length);
        Assert.True(Globals.castles.get().gameObject.activeInHierarchy);
        Game.Restart();
        Assert.Equal(1, Globals.castles.actualCastle[0]);
        Assert.True(CastleAttrs.get("Keep").avalible);
        Assert.Equal("Keep", Globals.castles.getAttrs().name);
    }

    [Fact]
    public void SecondCastleFromBinaryHasSameItemsOnSameCells()
    {
        Game.Start();
        Game.FinishTutorial();
        Own("Tower");
        // Places a rotated bed at (1, 2) on floor 0 and a plant at (4, 4) on floor 1 before
        // serialising.
        Place("Bed", 0, 1, 2, 1);
        Place("Plant", 1, 4, 4);
        var ms = new MemoryStream();
        // Writes the current castle into memory and rewinds the stream so the same bytes load as
        // the second castle.
        Game.Do(() => Globals.castles.toBinary(new BinaryWriter(ms)));
        ms.Position = 0;
        Game.Do(() => Globals.castles.setSecCastle(1, new BinaryReader(ms)));
        Castle second = Globals.castles.places[1].GetComponentInChildren<Castle>();
        var f0 = second.floors[0].GetComponentInChildren<TileMapLayer>().getObjects().Single();
        var f1 = second.floors[1].GetComponentInChildren<TileMapLayer>().getObjects().Single();
        Assert.Equal(("Bed", 1, 2, 1), (f0.name, f0.i, f0.j, f0.rotation));
        Assert.Equal(("Plant", 4, 4), (f1.name, f1.i, f1.j));
        // Slot 1 now holds the Tower's id 0. Passing null then removes the second castle again.
        Assert.Equal(0, Globals.castles.actualCastle[1]);
        Game.Do(() => Globals.castles.setSecCastle(1, null));
        Assert.Null(Globals.castles.places[1].GetComponentInChildren<Castle>());
    }

    /// <summary>
    /// Sends begin, drag and end events to every matching handler on the object, in that order. The
    /// optional action runs while the drag is still in progress, and the final half-second lets the
    /// result settle.
    /// </summary>
    static void Drag(GameObject o, Vector2 from, Vector2 to, System.Action between = null)
    {
        PointerEventData E(Vector2 p, Vector2 d) => new PointerEventData(EventSystem.current) { position = p, delta = d };
        Game.Do(() => { foreach (var h in o.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(E(from, Vector2.zero)); });
        Game.Do(() => { foreach (var h in o.GetComponents<IDragHandler>()) h.OnDrag(E(to, to - from)); });
        between?.Invoke();
        Game.Do(() => { foreach (var h in o.GetComponents<IEndDragHandler>()) h.OnEndDrag(E(to, Vector2.zero)); });
        Game.Wait(0.5f);
    }

    /// <summary>Screen point of the middle of cell (i, j) of the castle's floors.</summary>
    static Vector2 Cell(float i, float j) => Camera.main.WorldToScreenPoint(new Vector3(j - 2.5f, i - 2.5f, 0));

    /// <summary>
    /// First throws if no active object of that type has the name.
    /// </summary>
    static T Entry<T>(string name) where T : BaseItem => Object.FindObjectsOfType<T>().First(e => e.name == name);

    static void DragItem(string item, Vector2 to)
    {
        var e = Entry<DragDropObject>(item);
        // Starts the drag from the inventory entry's image so that it behaves like a finger
        // picking the item up.
        Drag(e.gameObject, e.baseImage.transform.position, to);
    }

    static void OpenMyCastle() { Game.Send("MenuManager", "goMyBoatMenu"); Game.Wait(1); }

    static int FloorButtons() => Object.FindObjectsOfType<FloorButton>().Length;

    [Fact]
    public void CastleChoiceMakesItCurrentAndRebuildsFloors()
    {
        Game.Start();
        Game.FinishTutorial();
        Own("Tower");
        // The Keep is owned last, so it is current when the castle list opens.
        Own("Keep");
        OpenMyCastle();
        Game.Send("MyCastle", "showCastles");
        Game.Wait(0.2f);
        string screen = Game.Screen();
        Assert.Contains("Tower", screen);
        Assert.Contains("Keep", screen);
        // Only owned castles are listed.
        Assert.DoesNotContain("Palace", screen);
        // One floor button per floor: three for the Keep, then two for the Tower after it is
        // selected.
        Assert.Equal(3, FloorButtons());
        Assert.True(Entry<CastleSelectItem>("Keep").selectedView.activeSelf);
        Game.Do(() => Entry<CastleSelectItem>("Tower").select());
        Game.Wait(0.2f);
        Assert.Equal(0, Globals.castles.actualCastle[0]);
        Assert.True(Entry<CastleSelectItem>("Tower").selectedView.activeSelf);
        Assert.False(Entry<CastleSelectItem>("Keep").selectedView.activeSelf);
        Assert.Equal(2, FloorButtons());
        Game.Send("MenuManager", "goMainMenu");
        Game.Wait(1);
        Assert.Equal(0, Globals.castles.get().GetComponent<CastleValues>().id);
        Assert.True(Globals.castles.get().floors.All(f => f.gameObject.activeInHierarchy));
    }

    [Fact]
    public void ItemsArePlacedMovedRotatedColouredRemovedAndSaved()
    {
        Game.Start();
        Game.FinishTutorial();
        Own("Tower");
        Give("Bed", 1);
        Give("Plant", 2);
        OpenMyCastle();
        // Dropping the bed takes it from the inventory, puts it on cell (2, 2) and selects it.
        DragItem("Bed", Cell(2, 2));
        TileObject bed = Layer(0).getObject(2, 2);
        Assert.Equal("Bed", bed.name);
        Assert.Equal(0, ItemsAttrs.get("Bed").count);
        Assert.Same(bed, Manager.get().getSelect());
        // (2, 3) is refused because a bed at rotation 0 also covers the next column, as the move
        // test shows. (20, 20) is off the grid. Both plants therefore stay in the inventory until
        // the drop on (0, 0).
        DragItem("Plant", Cell(2, 3));
        DragItem("Plant", Cell(20, 20));
        Assert.Equal(2, ItemsAttrs.get("Plant").count);
        DragItem("Plant", Cell(0, 0));
        TileObject plant = Layer(0).getObject(0, 0);
        Assert.Equal(1, ItemsAttrs.get("Plant").count);

        // Dragging the selected bed moves it to (3, 4). While the drag is running, the plant is
        // drawn at half alpha; afterwards it is opaque again.
        Drag(Manager.get().gameObject, Cell(2, 2), Cell(3, 4),
            () => Assert.Equal(0.5f, plant.GetComponentInChildren<SpriteRenderer>().color.a));
        Assert.Equal((3, 4), (bed.i, bed.j));
        Assert.Equal(1f, plant.GetComponentInChildren<SpriteRenderer>().color.a);
        Assert.Same(bed, Manager.get().getSelect());
        // After rotation the bed covers (3, 4) and (4, 4), so the cell below its origin returns
        // the same object.
        Game.Send("Manager", "rotateSelect");
        Assert.Equal(1, bed.rotation);
        Assert.Same(bed, Layer(0).getObject(4, 4));
        // The colour argument 0xFF0000 ends up as Color.red on the bed's base colour.
        Game.Send("Manager", "colorSelect", 0xFF0000);
        Assert.Equal(Color.red, bed.getBaseColor());

        Game.Do(() => Manager.get().OnPointerClick(new PointerEventData(EventSystem.current) { position = Cell(0, 0) }));
        Assert.Same(plant, Manager.get().getSelect());
        // Removing the selected plant empties its cell and returns it to the inventory, so the
        // count goes back to 2.
        Game.Send("Manager", "removeSelect");
        Assert.Null(Layer(0).getObject(0, 0));
        Assert.Equal(2, ItemsAttrs.get("Plant").count);

        // Selecting floor 1 hides floor 0 and enables editing on floor 1, so the next drop lands
        // on floor 1.
        Game.Do(() => Object.FindObjectsOfType<FloorButton>().First(b => b.i == 1).select());
        Assert.False(Globals.castles.get().floors[0].gameObject.activeSelf);
        Assert.True(Layer(1).GetComponent<EditableLayer>().enabled);
        DragItem("Plant", Cell(1, 1));
        Assert.Equal("Plant", Layer(1).getObject(1, 1).name);
        Game.Do(() => Object.FindObjectsOfType<FloorButton>().First(b => b.i == 0).select());
        Game.Do(() => Manager.get().OnPointerClick(new PointerEventData(EventSystem.current) { position = Cell(3, 4) }));
        Assert.Same(bed, Manager.get().getSelect());

        // After a restart, the bed keeps its cell, rotation and colour. Floor 0 holds only the
        // bed, the plant stays on floor 1, and one plant is left in the inventory.
        Game.Restart();
        bed = Layer(0).getObject(3, 4);
        Assert.Equal(("Bed", 1, Color.red), (bed.name, bed.rotation, bed.getBaseColor()));
        Assert.Single(Layer(0).getObjects());
        Assert.Equal("Plant", Layer(1).getObject(1, 1).name);
        Assert.Equal(1, ItemsAttrs.get("Plant").count);
    }

    [Fact]
    public void DragonStandsOnPortSwapsAndIsRemoved()
    {
        Game.Start();
        Game.FinishTutorial();
        Own("Tower");
        Give("RedDragon", 1);
        Give("BlueDragon", 1);
        OpenMyCastle();
        Game.Send("DragonsView", "show");
        Game.Wait(0.2f);
        Assert.Contains("Blue dragon", Game.Screen());
        // Setting a dragon uses up one from the inventory. Choosing another dragon returns the
        // first one, so the counts become (1, 0).
        Game.Do(() => Entry<DragonSelectItem>("RedDragon").select());
        Assert.Equal("RedDragon", Globals.castles.get().getDragon().name);
        Assert.Equal(0, ItemsAttrs.get("RedDragon").count);
        Game.Do(() => Entry<DragonSelectItem>("BlueDragon").select());
        Assert.Equal("BlueDragon", Globals.castles.get().getDragon().name);
        Assert.Equal((1, 0), (ItemsAttrs.get("RedDragon").count, ItemsAttrs.get("BlueDragon").count));
        Game.Restart();
        Assert.Equal("BlueDragon", Globals.castles.get().getDragon().name);
        OpenMyCastle();
        Game.Send("DragonsView", "show");
        Game.Send("DragonsView", "remove");
        // Uses == rather than Assert.Null because Unity's overloaded == also treats a destroyed
        // object as null.
        Assert.True(Globals.castles.get().getDragon() == null);
        Assert.Equal(1, ItemsAttrs.get("BlueDragon").count);
    }

    static TileObject Make(string item) { TileObject t = null; Game.Do(() => t = Object.Instantiate(ItemsAttrs.get(item).o).GetComponent<TileObject>()); return t; }

    [Fact]
    public void ValidObjectChecksGridGroundAndPriority()
    {
        Game.Start();
        Own("Tower");
        TileMapLayer l = Layer(0);
        TileObject bed = Make("Bed");
        // A bed at rotation 0 covers (i, j) and (i, j + 1), and at rotation 1 covers (i, j) and (i
        // + 1, j). At (5, 5) either rotation reaches index 6, which is off the grid, while (5, 4)
        // at rotation 0 fits.
        Assert.False(l.validObject(bed, 5, 5, 0));
        Assert.True(l.validObject(bed, 5, 5, 1) == false && l.validObject(bed, 5, 4, 0));
        TileObject plant = Place("Plant", 0, 1, 1);
        // A second plant of the same kind is refused on the occupied cell (1, 1).
        Assert.False(l.validObject(Make("Plant"), 1, 1, 0));
        TileObject low = Make("Plant");
        low.priority = 0;
        Place("Bed", 0, 3, 3);
        // placeObject puts the priority-0 plant on (1, 1) anyway. The earlier plant is destroyed,
        // and the short wait lets Unity finish the destroy before it reads as null.
        Game.Do(() => l.placeObject(low, 1, 1, 0));
        Game.Wait(0.1f);
        Assert.Same(low, l.getObject(1, 1));
        Assert.True(plant == null);

        TileMapLayer ground = null;
        Game.Do(() =>
        {
            var g = new GameObject("Ground");
            // The object is kept inactive while the component is added and its fields are set, so
            // Awake doesn't run on empty arrays. Activating it afterwards starts the layer with
            // the fields set.
            g.SetActive(false);
            g.transform.SetParent(l.tileMap.transform, false);
            ground = g.AddComponent<TileMapLayer>();
            ground.groundSpaces = new MapLayer[0]; ground.tilePlace = new TilePlace[0]; ground.spriteLayer = "Default";
            g.SetActive(true);
            l.groundSpaces = new MapLayer[] { ground };
        });
        TileObject needsGround = Make("Stove");
        needsGround.groundType = 1;
        // A stove needing ground type 1 is refused at (4, 0) until something sits on the ground
        // layer at that cell.
        Assert.False(l.validObject(needsGround, 4, 0, 0));
        Game.Do(() => ground.placeObject(Object.Instantiate(ItemsAttrs.get("Stove").o).GetComponent<TileObject>(), 4, 0, 0));
        Assert.True(l.validObject(needsGround, 4, 0, 0));
        // A stove with its prefab's ground type is accepted at (5, 0), where the ground layer is
        // empty.
        Assert.True(l.validObject(Make("Stove"), 5, 0, 0));
    }

    [Fact]
    public void MoveAndRotatePutObjectsOnlyWhereTheyFit()
    {
        Game.Start();
        Own("Tower");
        TileMapLayer l = Layer(0);
        TileObject bed = Place("Bed", 0, 2, 2);
        TileObject plant = Place("Plant", 0, 2, 4);
        // Both moves are refused: (2, 3) would put the bed's second cell on the plant at (2, 4),
        // and (2, 5) would reach column 6. The bed stays at (2, 2) and still covers (2, 3).
        Game.Do(() => l.moveObject(bed, 2, 3));
        Game.Do(() => l.moveObject(bed, 2, 5));
        Assert.Equal((2, 2), (bed.i, bed.j));
        Assert.Same(bed, l.getObject(2, 3));
        Assert.Equal(2, l.getObjects().Count);
        // With the plant at (3, 2), rotating the bed would need that cell, so the rotation stays
        // 0. Once the plant moves to (5, 5), rotation succeeds and the bed covers (2, 2) and (3,
        // 2).
        Game.Do(() => l.moveObject(plant, 3, 2));
        Game.Do(() => l.rotateObject(bed));
        Assert.Equal(0, bed.rotation);
        Game.Do(() => l.moveObject(plant, 5, 5));
        Game.Do(() => l.rotateObject(bed));
        Assert.Equal(1, bed.rotation);
        Assert.Same(bed, l.getObject(3, 2));
        Assert.Null(l.getObject(2, 3));
    }

    [Fact]
    public void OnlySavableObjectsAreSavedAndLoaded()
    {
        Game.Start();
        Game.FinishTutorial();
        Own("Tower");
        Place("Sofa", 0, 0, 0);
        TileObject tmp = Make("Plant");
        // Only objects with canSave set are written, so the saved count under the floor's key is
        // 1, and after a restart only the sofa comes back.
        tmp.canSave = false;
        Game.Do(() => Layer(0).placeObject(tmp, 3, 3, 0));
        Game.Do(() => Layer(0).GetComponent<MapPersistence>().save());
        Assert.Equal(1, SecurePrefs.instance.getInt("c0f0.n=", 0));
        Game.Restart();
        Assert.Equal("Sofa", Layer(0).getObjects().Single().name);
        // The sofa covers (0, 1) as well as its origin (0, 0).
        Assert.Equal("Sofa", Layer(0).getObject(0, 1).name);
    }

    [Fact]
    public void PointToTileSolvesSkewedAxes()
    {
        Game.Start();
        Own("Tower");
        TileMap t = Globals.castles.get().floors[0];
        Vector2 w = TileSize.width, h = TileSize.height;
        // Sets the static tile axes to a skewed pair for this test. The finally block restores
        // them so later code sees the original sizes.
        TileSize.width = new Vector2(1, 0.5f);
        TileSize.height = new Vector2(-1, 0.5f);
        try
        {
            // 0.4 of the way along both axes from tile (3, 2) is still inside that tile, so
            // pointToTile gives (3, 2). At 0.6 of the way, pointToTileRound rounds to (4, 3).
            Vector2 p = t.tileToPoint(3, 2) + (TileSize.width + TileSize.height) * 0.4f;
            t.pointToTile(p, out int i, out int j);
            Assert.Equal((3, 2), (i, j));
            t.pointToTileRound(p + (TileSize.width + TileSize.height) * 0.2f, out i, out j);
            Assert.Equal((4, 3), (i, j));
        }
        finally { TileSize.width = w; TileSize.height = h; }
    }

    [Fact]
    public void SelectionMovesTheSharedObjectButtons()
    {
        Game.Start();
        Game.FinishTutorial();
        Own("Tower");
        OpenMyCastle();
        TileObject bed = Place("Bed", 0, 0, 0), plant = Place("Plant", 0, 3, 3);
        Manager m = Manager.get();
        Game.Do(() => m.setSelect(bed));
        // The manager's one set of object buttons is handed to the selected object. Selecting
        // another object takes them from the bed, and the rotate button shows only for the bed.
        Assert.Same(m.UIObjects[0], bed.UIObjects[0]);
        Assert.True(m.UIObjects[0].gameObject.activeSelf && m.rotateButton.activeSelf);
        Game.Do(() => m.setSelect(plant));
        Assert.Null(bed.UIObjects[0]);
        Assert.Same(m.UIObjects[0], plant.UIObjects[0]);
        Assert.False(m.rotateButton.activeSelf);
        // Selecting nothing hides the shared buttons.
        Game.Do(() => m.setSelect(null));
        Assert.False(m.UIObjects[0].gameObject.activeSelf);
    }
}
