using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 8-10: castle choice, castle editing, the dragon; the Castles and tile map rules.</summary>
public class CastleTests
{
    /// <summary>What the shop's buy does once paid: owned, then current.</summary>
    static void Own(string castle) => Game.Do(() => { CastleValues v = CastleAttrs.get(castle); v.avalible = true; Globals.castles.set(v.id); });

    static TileMapLayer Layer(int floor) => Globals.castles.get().floors[floor].GetComponentInChildren<TileMapLayer>(true);

    static void Give(string item, int n) => Game.Do(() => ItemsAttrs.get(item).count += n);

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
        Assert.Null(Globals.castles.get());
        Own("Keep");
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
        Place("Bed", 0, 1, 2, 1);
        Place("Plant", 1, 4, 4);
        var ms = new MemoryStream();
        Game.Do(() => Globals.castles.toBinary(new BinaryWriter(ms)));
        ms.Position = 0;
        Game.Do(() => Globals.castles.setSecCastle(1, new BinaryReader(ms)));
        Castle second = Globals.castles.places[1].GetComponentInChildren<Castle>();
        var f0 = second.floors[0].GetComponentInChildren<TileMapLayer>().getObjects().Single();
        var f1 = second.floors[1].GetComponentInChildren<TileMapLayer>().getObjects().Single();
        Assert.Equal(("Bed", 1, 2, 1), (f0.name, f0.i, f0.j, f0.rotation));
        Assert.Equal(("Plant", 4, 4), (f1.name, f1.i, f1.j));
        Assert.Equal(0, Globals.castles.actualCastle[1]);
        Game.Do(() => Globals.castles.setSecCastle(1, null));
        Assert.Null(Globals.castles.places[1].GetComponentInChildren<Castle>());
    }
}
