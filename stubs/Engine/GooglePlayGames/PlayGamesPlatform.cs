// Stand-in for Google Play Games' sign-in, plain: nobody is signed in to Play Games here, so
// authentication answers false.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

        public bool IsAuthenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            IsAuthenticated = false;
            if (callback != null)
                callback(false);
        }
    }
}
