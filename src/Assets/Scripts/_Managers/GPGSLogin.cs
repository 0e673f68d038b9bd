/*
 * Keeps the player's statistics as static counters stored in PlayerPrefs and links them to Play
 * Games leaderboards and achievements. Each working setter saves to PlayerPrefs right away and
 * then calls an Update hook, and each hook returns early when the user is not signed in. Start
 * activates the platform on every build except Amazon. A successful AuthenticateCallBack on the
 * first launch copies remote scores and achievement state back into the counters.
 * IncrementAchievement remembers how much progress it has already reported for each achievement,
 * so it only sends the whole-number difference.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Survival;
using Survival.Building;

public class GPGSLogin : MonoBehaviour
{
    /// <summary>
    /// The callbacks write diagnostic log lines only while this is true.
    /// </summary>
    static bool isLoging = false;

    /// <summary>
    /// Reads Social.localUser on every access, so the value comes from whichever platform Init
    /// activated.
    /// </summary>
    public static bool authenticated
    {
        get
        {
            return Social.localUser.authenticated;
        }
    }

    public static int Deads
    {
        get
        {
            return PlayerPrefs.GetInt("GPGSDeads", 0);
        }
        // The setter saves first and then calls the hook, so when a leaderboard load assigns this
        // value, the save and the hook run as well.
        set
        {
            PlayerPrefs.SetInt("GPGSDeads", value);
            PlayerPrefs.Save();
            UpdateDeads();
        }
    }

    public static int Kills
    {
        get
        {
            return PlayerPrefs.GetInt("GPGSKills", 0);
        }
        set
        {
            PlayerPrefs.SetInt("GPGSKills", value);
            PlayerPrefs.Save();
            UpdateKills();
            // Kills also calls an achievement hook, unlike Deads and Builds.
            UpdateAchivmentKills();
        }
    }

    public static int Builds
    {
        get
        {
            return PlayerPrefs.GetInt("GPGSBuilds", 0);
        }
        set
        {
            PlayerPrefs.SetInt("GPGSBuilds", value);
            PlayerPrefs.Save();
            UpdateBuilds();
        }
    }

    public static int CraftItem
    {
        get
        {
            return PlayerPrefs.GetInt("GPGSCraftItem", 0);
        }
        set
        {
            PlayerPrefs.SetInt("GPGSCraftItem", value);
            PlayerPrefs.Save();
            UpdateCraftItem();
        }
    }

    /// <summary>
    /// Stored through PlayerPrefsX because Unity's PlayerPrefs only holds int, float and string
    /// values.
    /// </summary>
    public static long TimeM
    {
        get
        {
            return PlayerPrefsX.GetLong("GPGSTimeM", 0);
        }
        set
        {
            PlayerPrefsX.SetLong("GPGSTimeM", value);
            PlayerPrefs.Save();
            UpdateTime();
        }
    }

    public static int Day
    {
        get
        {
            return PlayerPrefs.GetInt("GPGSDay", 0);
        }
        set
        {
            PlayerPrefs.SetInt("GPGSDay", value);
            PlayerPrefs.Save();
            UpdateDay();
            UpdateAchivmentDay();
        }
    }

    public static int LaunchGame
    {
        get
        {
            return PlayerPrefs.GetInt("GPGSLaunchGame", 0);
        }
        set
        {
        }
    }

    public static int TameAnimals
    {
        get
        {
            return PlayerPrefs.GetInt("GPGSTameAnimals", 0);
        }
        set
        {
        }
    }

    public static int TameAnimalsId
    {
        get
        {
            return PlayerPrefs.GetInt("GPGSTameAnimalsId", 0);
        }
        set
        {
        }
    }

    public static int BuyItem
    {
        get
        {
            return PlayerPrefs.GetInt("GPGSBuyItem", 0);
        }
        set
        {
        }
    }

    public static int ShootCount
    {
        get
        {
            return PlayerPrefs.GetInt("GPGSShootCount", 0);
        }
        set
        {
        }
    }

    /// <summary>
    /// On Amazon builds Init is never called, so Play Games is never activated.
    /// </summary>
    void Start()
    {
        if (BuildSettings.Market != TargetMarket.AMAZON)
        {
            Init();
        }
    }

    /// <summary>
    /// These are instance wrappers, because a UI Button's onClick in the Inspector can only target
    /// instance methods.
    /// </summary>
    public void BtnShowLeaderboardUI()
    {
        ShowLeaderboardUI();
    }

    public void BtnShowAchivmentUI()
    {
        ShowAchivmentUI();
    }

    static void Init()
    {
        PlayGamesPlatform.DebugLogEnabled = true;
        // The configuration has to be set with InitializeInstance before Activate. Activate makes
        // Play Games the Social.Active platform, so later Social calls go through it.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        Login();
    }

    /// <summary>
    /// Logs and calls MyAppodeal.SetShow(true). Both Show methods fall back to this when the user
    /// is not signed in.
    /// </summary>
    public static void Login()
    {
        MyDebug.Log("GPGS Login");
        MyAppodeal.SetShow(true);
    }

    /// <summary>
    /// Remote scores and achievements are pulled only while the stored LaunchGame count is zero.
    /// SystemEvents.GPGSLogin is raised whether or not sign-in succeeded.
    /// </summary>
    static void AuthenticateCallBack(bool authenticated)
    {
        if (authenticated)
        {
            if (LaunchGame == 0)
            {
                LoadLeaderboards();
                LoadAchivments();
            }

            LaunchGame++;
        }

        SystemEvents.GPGSLogin(authenticated);
    }
    
    public static void ShowLeaderboardUI()
    {
        MyDebug.Log("GPGS ShowLeaderboardUI");
        // When not signed in, this calls Login and returns without opening any UI.
        if (!authenticated)
        {
            Login();
            return;
        }

        // Raises the loading event and the MyAppodeal show flag before the leaderboard screen
        // opens.
        WorldEvents.EventStartLoading();
        MyAppodeal.SetShow(true);
        Social.ShowLeaderboardUI();
    }

    /// <summary>
    /// Each of these Update hooks exits at once when the user is not signed in.
    /// </summary>
    static void UpdateDeads()
    {
        if (!authenticated) return;
    }
    static void UpdateKills()
    {
        if (!authenticated) return;
    }
    static void UpdateBuilds()
    {
        if (!authenticated) return;
    }
    static void UpdateCraftItem()
    {
        if (!authenticated) return;
    }
    static void UpdateTime()
    {
        if (!authenticated) return;
    }
    static void UpdateDay()
    {
        if (!authenticated) return;
    }
    static void UpdateLeaderboardCallBack(bool result)
    {
        if (isLoging)
        {
            MyDebug.Log("Leaderboard ReportScore is " + result);
        }
    }
    /// <summary>
    /// Sends six separate asynchronous requests, and they can finish in any order. Each callback
    /// assigns its counter through the setter, which saves the value and runs the matching Update
    /// hook.
    /// </summary>
    static void LoadLeaderboards()
    {
        LoadDeads();
        LoadKills();
        LoadBuilds();
        LoadCraftItem();
        LoadTimeM();
        LoadDay();
    }
    static void LoadDeads()
    {
        // PlayerCentered with a row count of 1 asks for the player's own all-time public entry.
        // The cast to int keeps only the low 32 bits when the score is outside the int range.
        PlayGamesPlatform.Instance.LoadScores("CgkI3Lj26q8UEAIQAg", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) =>
        {
            Deads = (int)data.PlayerScore.value;
        });
    }

    static void LoadKills()
    {
        PlayGamesPlatform.Instance.LoadScores("CgkI3Lj26q8UEAIQAw", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) =>
        {
            Kills = (int)data.PlayerScore.value;
        });
    }

    static void LoadBuilds()
    {
        PlayGamesPlatform.Instance.LoadScores("CgkI3Lj26q8UEAIQBA", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) =>
        {
            Builds = (int)data.PlayerScore.value;
        });
    }

    static void LoadCraftItem()
    {
        PlayGamesPlatform.Instance.LoadScores("CgkI3Lj26q8UEAIQBg", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) =>
        {
            CraftItem = (int)data.PlayerScore.value;
        });
    }

    static void LoadTimeM()
    {
        PlayGamesPlatform.Instance.LoadScores("CgkI3Lj26q8UEAIQBQ", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) =>
        {
            // The score is cast to int before it is stored as a long, so this value is also
            // limited to the int range.
            TimeM = (int)data.PlayerScore.value;
        });
    }

    static void LoadDay()
    {
        PlayGamesPlatform.Instance.LoadScores("CgkI3Lj26q8UEAIQAQ", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) =>
        {
            Day = (int)data.PlayerScore.value;
        });
    }

    /// <summary>
    /// Uses the same sign-in check and the same steps before display as ShowLeaderboardUI.
    /// </summary>
    public static void ShowAchivmentUI()
    {
        MyDebug.Log("GPGS ShowAchivmentUI");

        if (!authenticated)
        {
            Login();
            return;
        }

        WorldEvents.EventStartLoading();
        MyAppodeal.SetShow(true);
        Social.ShowAchievementsUI();
    }
    static void UpdateAchivmentLaunchGame()
    {
    }

    public static void NewTameAnimals(int id)
    {
    }
    static void UpdateAchivmentTameAnimals()
    {
    }

    static void UpdateAchivmentTameAnimalsId()
    {
    }

    static void UpdateAchivmentBuyItem()
    {
    }

    static void UpdateAchivmentKills()
    {
    }

    static void UpdateAchivmentDay()
    {
    }

    /// <summary>
    /// Only writes the type and count to the log.
    /// </summary>
    public static void UpdateAchivmentResourcesTypeCount(int type, int count)
    {
        Debug.Log("UpdateAchivmentResourcesTypeCount " + type + " " + count);
    }

    static void Collect5LayingEggsReward()
    {
    }

    static void Collect15LayingEggsReward()
    {
    }

    static void Collect30LayingEggsReward()
    {
    }

    static void Collect50LayingEggsReward()
    {
    }
    
    public static void UpdateAchivmentKillsTypeCount(int type, int count)
    {
    }

    public static void UpdateAchivmentCreateItem(Dictionary<string, int> CreateDict)
    {
    }

    public static void UpdateAchivmentGetDamage()
    {
    }

    public static void UpdateAchivmentBuilder(Vector3 pos)
    {
    }

    static void UpdateAchivmentShootCount()
    {
    }

    public static void UpdateAchivmentKillsThisBow()
    {
    }

    public static void UpdateAchivmentSetSavePoint()
    {
    }

    static void ReportProgress(string achievementId, string achievementName)
    {
    }

    /// <summary>
    /// steps is the total progress so far, not a delta, and it is capped at maxStep. The progress
    /// already reported is kept under the key "IncrementAchievement_" followed by the id. Example:
    /// maxStep 10, stored 3, steps 12 is capped to 10 and gives an increment of 7; on success 10 is
    /// stored and RewardAction runs.
    /// </summary>
    static void IncrementAchievement(string achievementId, float steps, float maxStep, string achievementName, System.Action RewardAction = null)
    {
        if (isLoging)
        {
            MyDebug.Log("IncrementAchievement " + achievementName + " " + achievementId + " " + steps + " " + maxStep);
        }

        if (!authenticated) return;

        if (steps > maxStep)
        {
            steps = maxStep;
        }

        string key = "IncrementAchievement_" + achievementId;
        float oldSteps = PlayerPrefs.GetFloat(key, 0);

        // The cast cuts off the fraction, so a gap smaller than 1 produces 0: stored 3 with steps
        // 3.9 gives 0.
        int increment = (int)(steps - oldSteps);

        // A zero or negative difference sends nothing. This includes steps lower than the stored
        // value, and a repeat call after the maximum has been reached.
        if (increment <= 0) return;

        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(achievementId, increment, (bool success) =>
        {
            if (isLoging)
            {
                MyDebug.Log("Achivment IncrementAchievement is " + success);
            }

            if (success)
            {
                // Because steps was capped, any input at or above maxStep ends up equal to it
                // here, so the reward fires on the call that completes the achievement.
                if (steps == maxStep && RewardAction != null)
                {
                    RewardAction();
                }

                // Stored progress only moves forward after a successful call, so a failed call
                // sends the same difference again next time.
                PlayerPrefs.SetFloat(key, steps);
                PlayerPrefs.Save();
            }
        });
    }

    /// <summary>
    /// Returns the count for name capped at max, or 0 when name is missing. Example: {"axe": 7}
    /// with max 5 returns 5.
    /// </summary>
    static int GetCountCreateItem(Dictionary<string, int> CreateDict, string name, int max)
    {
        if (CreateDict.ContainsKey(name))
        {
            return Mathf.Min(CreateDict[name], max);
        }

        return 0;
    }

    static bool FindBlockIds(List<BuildBlock> blocks, int id)
    {
        return FindBlockIds(blocks, new int[] { id });
    }

    /// <summary>
    /// Returns true only when every id matches the typeId of at least one block, and an empty ids
    /// array returns true. Example: ids {1, 2} against blocks with typeIds 1 and 3 returns false
    /// when it reaches 2.
    /// </summary>
    static bool FindBlockIds(List<BuildBlock> blocks, int[] ids)
    {
        foreach (var item in ids)
        {
            if (blocks.Find((BuildBlock block) => {return block.typeId == item;}) == null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Copies remote achievement state onto the local counters. Every branch only ever raises a
    /// counter, never lowers it, and ids that match no case are ignored.
    /// </summary>
    static void LoadAchivments()
    {
        Social.LoadAchievements((IAchievement[] data) =>
        {
            foreach (var item in data)
            {
                // Reset for each achievement, so a value from a previous one cannot carry over.
                int count = 0;

                switch (item.id)
                {
                    case "CgkI3Lj26q8UEAIQBw":
                        if (item.completed && LaunchGame < 1)
                        {
                            LaunchGame = 1;
                        }
                        break;

                    case "CgkI3Lj26q8UEAIQCA":
                        if (item.completed && LaunchGame < 2)
                        {
                            LaunchGame = 2;
                        }
                        break;

                    case "CgkI3Lj26q8UEAIQCQ":
                        if (item.completed && TameAnimals < 1)
                        {
                            TameAnimals = 1;
                        }
                        break;

                    case "CgkI3Lj26q8UEAIQCg":
                        // The cast to int applies to the ratio before the multiplication, so 100 %
                        // gives 5 while 80 % gives (int)0.8 = 0, and so 0.
                        count = ((int)(item.percentCompleted / 100.0) * 5);
                        if (TameAnimals < count)
                        {
                            TameAnimals = count;
                        }
                        break;

                    case "CgkI3Lj26q8UEAIQCw":
                        // The same order of operations applies here: only 100 % gives 15, and
                        // anything below gives 0.
                        count = ((int)(item.percentCompleted / 100.0) * 15);
                        if (TameAnimalsId < count)
                        {
                            TameAnimalsId = count;
                        }
                        break;

                    case "CgkI3Lj26q8UEAIQDA":
                        if (item.completed && BuyItem < 1)
                        {
                            BuyItem = 1;
                        }
                        break;
                }
            }
        });
    }
}
