/*
 * Opens the Unity Social achievements or leaderboard window, signing the local user in first if
 * needed; instance is set in Awake.
 */
using UnityEngine;

// Достижения и таблица рекордов Game Center (iOS): при первом показе - вход игрока
public class GameCenter : MonoBehaviour
{
    public static GameCenter instance;

    void Awake()
    {
        instance = this;
    }

    public void ShowAchivmentUI()
    {
        MyDebug.Log("GameCenter ShowAchivmentUI");
        Show(Social.ShowAchievementsUI);
    }

    public void ShowLeaderboardUI()
    {
        MyDebug.Log("GameCenter ShowLeaderboardUI");
        Show(Social.ShowLeaderboardUI);
    }

    void Show(System.Action show)
    {
        if (Social.localUser.authenticated)
        {
            show();
            return;
        }
        // If sign-in fails, nothing is shown and no message is given.
        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                show();
            }
        });
    }
}
