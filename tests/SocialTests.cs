using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 20: sign-in, nickname, find players, visit a castle, cloud backup.</summary>
public class SocialTests
{
    static void Type(string field, string s) => Game.Do(() => GameObject.Find(field).GetComponent<InputField>().text = s);

    /// <summary>Opens the players menu: sign-in, then (first time) the message and the nickname screen.</summary>
    static void SignIn(string nick)
    {
        Game.Do(() => GameObject.Find("PlayersButton").GetComponent<Button>().onClick.Invoke());
        Game.Wait(0.5f);
        if (nick == null) return;
        Game.Send("MsgManager", "hide");
        Type("NickInput", nick);
        Game.Send("PlayerCreateScreen", "confirm");
        Game.Wait(1);
    }

    [Fact]
    public void NicknameChecksThenStoredAndShown()
    {
        Game.Start();
        Game.FinishTutorial();
        Game.Do(() => GameObject.Find("PlayersButton").GetComponent<Button>().onClick.Invoke());
        Game.Wait(0.5f);
        Assert.Contains(TextLang.get("social_desc"), Game.Screen());
        Game.Send("MsgManager", "hide");
        foreach (var (name, key) in new[] { ("Ali", "short_name"), ("Abcdefghijklmnopqrst", "long_name"), ("Alice2", "invalid_name") })
        {
            Type("NickInput", name);
            Game.Send("PlayerCreateScreen", "confirm");
            Assert.Contains(TextLang.get(key), Game.Screen());
            Game.Send("MsgManager", "hide");
        }
        Type("NickInput", "Alice_Knight");
        Game.Send("PlayerCreateScreen", "confirm");
        Game.Wait(1);
        Assert.True(GameObject.Find("PlayersFindScreen").activeInHierarchy);
        Game.Send("MenuManager", "goMainMenu");
        Game.Wait(1);
        Assert.Equal("Alice_Knight", Game.Label("NickName"));
        Assert.Contains("Alice_Knight", File.ReadAllText(Path.Combine(Game.cloud, "database.json")));
    }
}
