/*
 * Runs sign-in, nicknames, player search, visiting another player's save and cloud backup through
 * the game. Results are checked in files under the cloud folder, in the search result rows, and in
 * the analytics events logged. Helpers type into input fields, press buttons, sign in with a
 * nickname and search. Find instead calls findPlayers directly and waits for its done flag. Cache
 * behaviour shows up as Hit or Miss in the last Multiplayer_Social event.
 */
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

    static void Press(string button) => Game.Do(() => GameObject.Find(button).GetComponent<Button>().onClick.Invoke());

    /// <summary>Opens the players menu: sign-in, then (first time) the message and the nickname screen.</summary>
    static void SignIn(string nick)
    {
        Press("PlayersButton");
        Game.Wait(0.5f);
        // A null nick stops after the menu opens, skipping the first-time message and the nickname
        // screen.
        if (nick == null) return;
        Game.Send("MsgManager", "hide");
        Type("NickInput", nick);
        Game.Send("PlayerCreateScreen", "confirm");
        Game.Wait(1);
    }

    static DataCloudItem[] Rows() => Object.FindObjectsOfType<DataCloudItem>();

    static void Search(string prefix)
    {
        Type("PlayersInput", prefix);
        Game.Send("PlayersFindScreen", "find");
        Game.Wait(0.2f);
    }

    [Fact]
    public void PlayerVisitsAnotherPlayersCastleReadOnlyAndComesBack()
    {
        // Each run gets a fresh folder. Profiles a and b share the cloud folder, so the second
        // player can find the first.
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
        string cloud = Path.Combine(dir, "cloud");
        Game.Start(Path.Combine(dir, "a"), cloud);
        Game.FinishTutorial();
        SignIn("Alice_Knight");
        Game.Send("MenuManager", "goMainMenu");
        Game.Wait(1);
        // Alice takes the keep for 2,000 coins, leaving 10,000. She then places a bed at 1,2 with
        // rotation 0 on the first floor.
        Game.Do(() => { CastleValues v = CastleAttrs.get("Keep"); v.avalible = true; Globals.castles.set(v.id); Money.remove(2000, null, "test"); });
        Game.Do(() => Globals.castles.get().floors[0].GetComponentInChildren<TileMapLayer>(true).placeObject(Object.Instantiate(ItemsAttrs.get("Bed").o).GetComponent<TileObject>(), 1, 2, 0));
        // Waits long enough for the backup to upload. map.dat under the user's id is the proof.
        Game.Wait(65);
        Assert.True(File.Exists(Path.Combine(cloud, "storage", "users", Firebase.Auth.FirebaseAuth.DefaultInstance.CurrentUser.UserId, "map.dat")));
        Game.Do(Application.Quit);

        Game.Start(Path.Combine(dir, "b"), cloud);
        Game.FinishTutorial();
        SignIn("Bob_Builder");
        // The lowercase prefix is expected to find the mixed-case name.
        Search("ali");
        Assert.Equal(new[] { "Alice_Knight" }, Rows().Select(r => r.nameText.text));
        // Repeating the search is served from the cache, logged as a Hit, and must not add a
        // second row.
        Search("ali");
        Assert.StartsWith("Multiplayer_Social {item_name=Hit", Firebase.Analytics.FirebaseAnalytics.logged.Last());
        Assert.Single(Rows());

        // Viewing loads Alice's saved money, castle and bed into the running game.
        Game.Do(() => Rows()[0].view());
        Game.Wait(1);
        // The event count is taken once the view has started. Nothing may be logged while browsing
        // the visited castle.
        int logged = Firebase.Analytics.FirebaseAnalytics.logged.Count;
        Assert.Equal("Alice_Knight", Game.Label("NickName"));
        Assert.Equal("10,000", Game.Label("MoneyText"));
        Assert.Equal("Keep", Globals.castles.getAttrs().name);
        Assert.Equal("Bed", Globals.castles.get().floors[0].GetComponentInChildren<TileMapLayer>().getObjects().Single().name);
        Assert.True(GameObject.Find("StopViewButton").activeInHierarchy);
        Game.Send("MenuManager", "goDirect", "2,1,1");
        Game.Wait(1);
        // In the visited shop every buy button is hidden.
        Assert.All(Object.FindObjectsOfType<Item>(), i => Assert.False(i.buyButton.activeSelf));
        Assert.Equal(logged, Firebase.Analytics.FirebaseAnalytics.logged.Count);

        Game.Send("MenuManager", "goMainMenu");
        Game.Wait(1);
        // Stopping the view restores Bob's own name, 12,000 coins and no castle. The restart shows
        // that nothing from the visit was saved into his data.
        Press("StopViewButton");
        Game.Wait(1);
        Assert.Equal("Bob_Builder", Game.Label("NickName"));
        Assert.Equal("12,000", Game.Label("MoneyText"));
        Assert.Null(Globals.castles.get());
        Game.Restart();
        Assert.Equal("12,000", Game.Label("MoneyText"));
        Assert.Null(Globals.castles.get());
    }

    [Fact]
    public void NicknameChecksThenStoredAndShown()
    {
        Game.Start();
        Game.FinishTutorial();
        Press("PlayersButton");
        Game.Wait(0.5f);
        Assert.Contains(TextLang.get("social_desc"), Game.Screen());
        Game.Send("MsgManager", "hide");
        // Each rejected nickname shows its own message: 3 letters is too short, 20 is too long,
        // and a digit makes it invalid.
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
        // The accepted nickname must end up in the shared database file.
        Assert.Contains("Alice_Knight", File.ReadAllText(Path.Combine(Game.cloud, "database.json")));
    }

    static List<PlayerInfo> Find(string prefix)
    {
        var found = new List<PlayerInfo>();
        // An array, so the callback can set the flag that the test checks after the wait.
        var done = new bool[1];
        Game.Do(() => MultiplayerSocial.instance.findPlayers(prefix, found, done));
        Game.Wait(0.1f);
        Assert.True(done[0]);
        return found;
    }

    static string LastCacheEvent() => Firebase.Analytics.FirebaseAnalytics.logged.Last(e => e.StartsWith("Multiplayer_Social"));

    [Fact]
    public void FindTakesPrefixRangeUpTo30AndNewerCastleSaysViewVersion()
    {
        Game.Start();
        Game.FinishTutorial();
        var users = Firebase.Database.FirebaseDatabase.DefaultInstance.RootReference.Child("Users");
        // 35 users named Al, a letter and the index. Only u0 has v 2. Ak and Am sit just outside
        // the Al range.
        for (int i = 0; i < 35; i++)
            users.Child("u" + i).SetValueAsync(new Dictionary<string, object> { { "name", "Al" + (char)('a' + i % 26) + i }, { "low_name", "al" + (char)('a' + i % 26) + i }, { "v", i == 0 ? 2 : 1 } });
        users.Child("x1").SetValueAsync(new Dictionary<string, object> { { "name", "Ak" }, { "low_name", "ak" } });
        users.Child("x2").SetValueAsync(new Dictionary<string, object> { { "name", "Am" }, { "low_name", "am" } });
        var found = Find("Al");
        // Only 30 come back, all within the range and ordered by lowercase name.
        Assert.Equal(30, found.Count);
        Assert.All(found, p => Assert.StartsWith("Al", p.name));
        Assert.Equal(found.Select(p => p.name.ToLower()).OrderBy(n => n, System.StringComparer.Ordinal), found.Select(p => p.name.ToLower()));
        // ala0 matches only u0, the user with v 2. Viewing it must show the version message.
        var old = Find("ala0").Single();
        Game.Do(() => MultiplayerSocial.instance.startViewUser(old));
        Assert.Contains(TextLang.get("view_version"), Game.Screen());
    }

    [Fact]
    public void CacheKeepsTenNewestSearchesAcrossRestart()
    {
        Game.Start();
        Game.FinishTutorial();
        // Eleven searches, name0 to name10. After the restart the ten newest still hit, and the
        // oldest, name0, misses.
        for (int i = 0; i < 11; i++)
            Find("name" + i);
        Game.Restart();
        Find("name10");
        Assert.StartsWith("Multiplayer_Social {item_name=Hit", LastCacheEvent());
        Find("name1");
        Assert.StartsWith("Multiplayer_Social {item_name=Hit", LastCacheEvent());
        Find("name0");
        Assert.StartsWith("Multiplayer_Social {item_name=Miss", LastCacheEvent());
    }

    [Fact]
    public void AuxModeReadsAndWritesVisitedDataOnlyAndMapsRoundTrip()
    {
        Game.Start();
        Game.FinishTutorial();
        var prefs = SecurePrefs.instance;
        var maps = MapsPersistenceManager.instance;
        Dictionary<string, MemoryStream> back = null;
        Game.Do(() =>
        {
            // Normal data: 500 coins and one map record under c0f0, which is captured as a stream
            // dictionary in back.
            prefs.set("money", 500);
            prefs.set("c0f0.n=", 1);
            prefs.set("c0f0,0.name=", "Bed");
            prefs.set("c0f0,0.x=", 3);
            maps.toBinary("c0f0");
            back = maps.loadMapsData(new BinaryReader(maps.saveMapsData()));
            // From here on, reads and writes go to the aux set, seeded with 77 coins and then the
            // maps in back.
            prefs.editAuxData(new Dictionary<string, object> { { "money", 77 } });
            maps.editAuxData();
            maps.fromBinary(back);
            prefs.set("money", 99);
        });
        Assert.Equal(99, prefs.getInt("money"));
        Assert.Equal("Bed", prefs.getString("c0f0,0.name="));
        Assert.Equal(3, prefs.getInt("c0f0,0.x="));
        // In aux mode the saved maps data is expected to be empty, and the game is not in view
        // mode.
        Assert.Equal(0, maps.loadMapsData(new BinaryReader(maps.saveMapsData())).Count);
        Assert.False(MultiplayerSocial.instance.isView());
        // Back in normal mode, money is 500 again and the maps save matches back byte for byte.
        Game.Do(() => { prefs.editNormalData(); maps.editNormalData(); });
        Assert.Equal(500, prefs.getInt("money"));
        Assert.Equal(maps.saveMapsData().ToArray(), new MemoryStream(SaveMaps(back)).ToArray());
    }

    /// <summary>
    /// Writes the layout that saveMapsData is compared against: the entry count, then for each
    /// entry the length-prefixed key, the byte length and the bytes.
    /// </summary>
    static byte[] SaveMaps(Dictionary<string, MemoryStream> d)
    {
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        w.Write(d.Count);
        foreach (var kv in d) { w.Write(kv.Key); w.Write((int)kv.Value.Length); w.Write(kv.Value.ToArray()); }
        return ms.ToArray();
    }
}
