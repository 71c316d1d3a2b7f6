// Stand-in for Google Play Games' sign-in and achievements, plain: nobody is signed in to Play
// Games here, so authentication answers false, and progress reported is kept but not sent (it
// answers false too).
using System;
using System.Collections.Generic;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

        public bool IsAuthenticated { get; private set; }

        /// <summary>Stand-in only: the achievement ids reported, in order.</summary>
        public readonly List<string> ReportedAchievements = new List<string>();

        public void Authenticate(Action<bool> callback)
        {
            IsAuthenticated = false;
            if (callback != null)
                callback(false);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            ReportedAchievements.Add(achievementID);
            if (callback != null)
                callback(IsAuthenticated);
        }
    }
}
