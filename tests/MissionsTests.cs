using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 13-16: monsters menu, missions, roulette, free coins.</summary>
public class MissionsTests
{
    static bool Active(string name) => GameObject.Find(name)?.activeInHierarchy ?? false;

    [Fact]
    public void FreeGemsButtonAppearsAfterItsIntervalAndPaysOneGem()
    {
        Game.Start();
        Game.FinishTutorial();
        Game.Wait(30);
        Assert.False(Active("FreeCoinButton"));
        Game.Wait(31);
        Assert.True(Active("FreeCoinButton"));
        Game.Send("FreeCoinManager", "press");
        Game.Wait(2);
        Assert.False(Active("FreeCoinButton"));
        Assert.Equal(3, PremiumMoney.get());
        Assert.Equal("You earned", Game.Label("RewardText"));
        Assert.Equal("1", Game.Label("RewardValue"));
        Assert.True(Active("RewardGems"));
    }

    [Fact]
    public void RouletteSpinPaysTheSlotUnderThePointer()
    {
        Game.Start();
        Game.FinishTutorial();
        Game.Do(RouletteScreen.show);
        Game.Send("RouletteScreen", "buy");
        Game.Wait(1);
        Assert.False(Active("RouletteButtons"));
        Game.Wait(15);
        Assert.True(Active("RouletteButtons"));
        float angle = GameObject.Find("Wheel").transform.localEulerAngles.z;
        int slot = (int)(Mathf.Repeat(-angle, 360) / 22.5f);
        int prize = Game.Find<RouletteScreen>().rewards[slot];
        Assert.Equal(12000 - 500 + prize, Money.get());
        Assert.Equal(Money.getFormated(prize), Game.Label("RewardValue"));

        // The video spin: once, then wait two minutes.
        Game.Send("RewardScreen", "hide");
        Game.Send("RouletteScreen", "video");
        Game.Wait(1);
        Assert.False(Active("RouletteButtons"));
        Game.Wait(15);
        Game.Send("RouletteScreen", "video");
        Assert.Contains("Wait a little for the next video", Game.Screen());
    }
}
