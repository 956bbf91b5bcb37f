using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class SocialController : MonoBehaviour
{
    public static SocialController instance;

    public List<IAchievement> loadedAchievements;

    private string[] leaderboardIdAndroid = new string[] { "LEADERBOARD_ID_RICHEST", "LEADERBOARD_ID_MONSTERS" };
    private string[] leaderboardIdiOS = new string[] { "medieval_richest_players", "medieval_monsters_defeat" };

    private string[] achievementsGoogle = new string[] {
        "ACHIEVEMENT_ID_RICHEST",
        "ACHIEVEMENT_ID_MONSTER_HUNTER",
        "ACHIEVEMENT_ID_FIRST_VICTORY",
        "ACHIEVEMENT_ID_VICTORY",
        "ACHIEVEMENT_ID_TROPHY_COLLECTOR"
    };

    private string[] achievementsiOS = new string[] {
        "medieval_millionaire",
        "medieval_explorer",
        "medieval_warrior",
        "noble",
        "medieval_trophy_collector"
    };

    private bool started;
    private bool loading;
    private bool authenticated;

    private int[] scores = new int[2];
    private bool[] needReportScore;
    private bool[] achievements = new bool[5];
    private bool[] needReportAchievement;

    void Awake()
    {
        if (!instance)
        {
            instance = this;
        }

        needReportScore = new bool[scores.Length];
        needReportAchievement = new bool[achievements.Length];

        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (MultiplayerSocial.instance.isView())
        {
            return;
        }
        if(authenticated && !Social.localUser.authenticated){
            Debug.Log("Social user Logout");
            SecurePrefs.instance.set("SocialLogout", 1);
            authenticated = false;
        }

        if (Social.localUser.authenticated)
        {
            reportScores();
            reportAchievements();
        }

        if (!ShopController.instance.SystemLoaded() || started)
        {
            return;
        }

        if(SecurePrefs.instance.getInt("SocialLogout") != 1 || SecurePrefs.instance.getInt("LicenseCheckFailed") == 1)
            LoadSocial();
        else
            Debug.Log("Social user Logout before");

        started = true;
    }

    public void LoadSocial()
    {
        if (Social.localUser.authenticated || loading)
            return;
        loading = true;


        Debug.Log("Starting Social");

        StartGooglePlayGames();

        Social.localUser.Authenticate((bool success) =>
		{
			if (success)
			{
				Debug.Log("Social Authenticated!");
				Social.LoadAchievements(ProcessLoadedAchievements);
                SecurePrefs.instance.set("SocialLogout", 0);
				SecurePrefs.instance.set("LicenseCheckFailed", 0);
                authenticated = true;
            }
            else
			{
				Debug.Log("Failed to Authenticate Social!");
			}
            loading = false;
        });
    }


    private void Ok()
    {
        Application.Quit();
    }

    void ProcessLoadedAchievements (IAchievement[] achievements) {
		loadedAchievements = new List<IAchievement>(achievements);
		if (achievements.Length == 0) {
			Debug.Log("Error: no achievements found");
		}
		else {
			Debug.Log("Got " + achievements.Length + " achievements");
		}
	}

    private void StartGooglePlayGames()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
    }

    private void reportScores()
    {
        for (int i = 0; i < scores.Length; i++)
        {
            if (needReportScore[i])
            {
                needReportScore[i] = false;
                ReportScore(i);
            }
        }
    }

    private void ReportScore(int id)
    {
        string leaderboardId = string.Empty;

        #if UNITY_ANDROID
        leaderboardId = leaderboardIdAndroid[id];
        #elif UNITY_IPHONE
        leaderboardId = leaderboardIdiOS[id];
        #endif
        Analytics.LogAchievement(leaderboardIdiOS[id]);

        Social.ReportScore(scores[id], leaderboardId, (bool success) =>
        {
            if (success)
            {
                Debug.Log("Score reported successfully.");
            }
            else
            {
                Debug.Log("Failed to report Score!");
            }
            needReportScore[id] = !success;
        });

    }

    public void PostScore(int id, int score)
    {
        if (MultiplayerSocial.instance.isView())
        {
            return;
        }
        if (score > scores[id])
        {
            scores[id] = score;
            needReportScore[id] = true;
        }
        
    }


    private void reportAchievements()
    {
        for (int i = 0; i < achievements.Length; i++)
        {
            if (needReportAchievement[i])
            {
                needReportAchievement[i] = false;
                reportAchievement(i);
            }
        }
    }

     private void reportAchievement(int id)
    {
        string achievementId = string.Empty;

        #if UNITY_ANDROID        
        achievementId = achievementsGoogle[id];
        #elif UNITY_IPHONE
        achievementId = achievementsiOS[id];
        #endif

        Social.ReportProgress(achievementId, 100, (bool success) =>
        {
            if (success)
            {
                Debug.Log("Achievment reported successfully.");
            }
            else
            {
                Debug.Log("Failed to report Achievment!");
            }
            needReportAchievement[id] = !success;
        });
    }

    public void UnlockAchievement(int id)
     {
        if (MultiplayerSocial.instance.isView())
        {
            return;
        }
        if (!achievements [id]) {
            achievements[id] = true;
            needReportAchievement[id] = true;
		}
     }


    public bool ShowLeaderboard()
    {
        if (!Social.localUser.authenticated)
        {
            LoadSocial();
            return false;
        }
        Debug.Log("SHOW LEADERBOARD : " + Social.localUser.authenticated);
        Social.ShowLeaderboardUI();
        return true;
    }

    public bool ShowAchievements()
    {
        if (!Social.localUser.authenticated)
        {
            LoadSocial();
            return false;
        }
        Debug.Log("SHOW Achievements : " + Social.localUser.authenticated);
        Social.ShowAchievementsUI();
        return true;
    }

    public bool getAchievement(int i)
    {
        if (instance.loadedAchievements == null)
        {
            return false;
        }
        foreach(IAchievement a in instance.loadedAchievements)
        {
            #if UNITY_IPHONE
            if (a.id.Equals(achievementsiOS[i]))
            #else
            if (a.id.Equals(achievementsGoogle[i]))
            #endif
            {
                return a.completed;
            }
        }
        return false;
    }

    public void sendEvent(string name, uint n)
    {
        
        if (SecurePrefs.instance.getInt("LicenseCheckFailed") == 1 || MultiplayerSocial.instance.isView())
        {
            return;
        }

        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.Events.IncrementEvent(name, n);
        }

    }

    public void ShowLeaderboard2()
    {
        ShowLeaderboard();
    }

    public void ShowAchievements2()
    {
        ShowAchievements();
    }
}
