using System.Linq;
using UnityEngine;
using Xunit;

public class HuntingTests
{
    static MapLayer Objects() => Game.Find<Map>().objects;

    [Fact]
    public void MonstersAppearOnTheMap()
    {
        Game.Start();
        Game.FinishTutorial();
        Game.Do(() => MenuManager.instance.goMapMenu("Forest"));
        Game.Wait(10);
        Assert.NotNull(Game.Find<Map>());
        Assert.Contains(Objects().getObjects(), o => o.GetComponent<MonsterJump>() != null);
    }
}
