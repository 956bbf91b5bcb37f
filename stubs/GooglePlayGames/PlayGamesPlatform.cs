// Stand-in for GooglePlayGames (Google Play Games plugin for Unity): the Social platform, sign-in, events and achievements, written for this game's scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.OurUtils;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    // Sign-in always succeeds; the player id is made once per device and kept in the data folder.
    // Reports print and are kept for this signed-in device; every callback comes on a later frame.
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        readonly PlayGamesLocalUser user;
        readonly EventsClient events = new EventsClient();
        readonly LoopbackRealTimeClient realTime;
        internal readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        internal readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            user = new PlayGamesLocalUser(this);
            realTime = new LoopbackRealTimeClient(this);
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null) InitializeInstance(PlayGamesClientConfiguration.DefaultConfiguration);
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null) instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }
        public IEventsClient Events { get { return events; } }
        public IRealTimeMultiplayerClient RealTime { get { return realTime; } }

        public bool IsAuthenticated() { return user.authenticated; }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok)
            {
                double old;
                achievements[achievementID] = achievements.TryGetValue(achievementID, out old) ? Math.Max(old, progress) : progress;
                Debug.Log("PlayGames: achievement " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture) + "%");
            }
            answer(callback, ok);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok)
            {
                long old;
                // The higher score is always kept, as on a board ranked larger-is-better. A board
                // set to smaller-is-better in the Play Console keeps the lower score instead.
                scores[board] = scores.TryGetValue(board, out old) ? Math.Max(old, score) : score;
                Debug.Log("PlayGames: score " + score + " on " + board);
            }
            answer(callback, ok);
        }

        // Answers the achievements reported from this device.
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            IAchievement[] list = user.authenticated
                ? achievements.Select(a => (IAchievement)new PlayGamesAchievement { id = a.Key, percentCompleted = a.Value }).ToArray()
                : new IAchievement[0];
            PlayGamesHelperObject.RunOnGameThread(() => callback(list));
        }

        public void ShowAchievementsUI() { showUI("achievements UI"); }
        public void ShowLeaderboardUI() { showUI("leaderboard UI"); }

        /// <summary>
        /// Nothing is shown here, since the call only writes a log line. The plugin opens the Play
        /// Games screen.
        /// </summary>
        void showUI(string what)
        {
            Debug.Log(user.authenticated ? "PlayGames: " + what : "PlayGames: " + what + " needs an authenticated user");
        }

        static void answer(Action<bool> callback, bool ok)
        {
            if (!ok) Debug.Log("PlayGames: the user is not authenticated");
            if (callback != null) PlayGamesHelperObject.RunOnGameThread(() => callback(ok));
        }

        class EventsClient : IEventsClient
        {
            readonly Dictionary<string, ulong> counts = new Dictionary<string, ulong>();

            public void IncrementEvent(string eventId, uint stepsToIncrement)
            {
                ulong total;
                counts.TryGetValue(eventId, out total);
                counts[eventId] = total += stepsToIncrement;
                Debug.Log("PlayGames: event " + eventId + " +" + stepsToIncrement + " (" + total + ")");
            }
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        readonly PlayGamesPlatform platform;
        string folder;
        string playerId;

        internal PlayGamesLocalUser(PlayGamesPlatform platform) { this.platform = platform; }

        // Signed in on the device (data folder) it signed in from.
        public bool authenticated { get { return folder != null && folder == UnityEngine.Player.dataFolder; } }
        public string id { get { return authenticated ? playerId : "0"; } }
        /// <summary>
        /// The name is "Player " plus the four characters after the id's first one, in upper case.
        /// The plugin gives the account's own display name.
        /// </summary>
        public string userName { get { return authenticated ? "Player " + playerId.Substring(1, 4).ToUpperInvariant() : ""; } }

        public void Authenticate(Action<bool> callback)
        {
            string device = UnityEngine.Player.dataFolder;
            PlayGamesHelperObject.RunOnGameThread(() =>
            {
                if (folder != device)
                {
                    string file = Path.Combine(device, "playgames_user");
                    if (!File.Exists(file)) File.WriteAllText(file, "g" + Guid.NewGuid().ToString("N").Substring(0, 20));
                    playerId = File.ReadAllText(file).Trim();
                    folder = device;
                    platform.achievements.Clear();
                    platform.scores.Clear();
                    Debug.Log("PlayGames: signed in as " + userName);
                }
                if (callback != null) callback(true);
            });
        }
    }

    public class PlayGamesAchievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed { get { return percentCompleted >= 100; } }
    }
}
