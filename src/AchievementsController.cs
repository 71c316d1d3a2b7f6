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
}
