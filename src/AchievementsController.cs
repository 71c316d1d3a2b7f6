using System;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// The player's Play Games achievements.
/// </summary>
public class AchievementsController
{
    /// <summary>
    /// Signs in to Play Games, then calls back whether or not it worked.
    /// </summary>
    public void Authenticate(Action onAuthenticated)
    {
        PlayGamesPlatform.Instance.Authenticate(delegate (bool success)
        {
            Debug.Log("Play Games sign-in " + (success ? "succeeded" : "failed"));
            if (onAuthenticated != null)
                onAuthenticated();
        });
    }

    // The achievements the ship upgrade screen completes: an ability upgrade, and a golden
    // schematic installed on the mothership.
    public readonly string ACHIEVEMENT_ID_7 = GPGSids.achievement_ship_it;
    public readonly string ACHIEVEMENT_ID_8 = GPGSids.achievement_gold_standard;

    /// <summary>
    /// Reports the achievement as fully done to Play Games.
    /// </summary>
    public void CompleteAchievement(string achievementId)
    {
        PlayGamesPlatform.Instance.ReportProgress(achievementId, 100.0, delegate (bool success)
        {
            Debug.Log("Achievement " + achievementId + (success ? " reported" : " not reported"));
        });
    }
}
