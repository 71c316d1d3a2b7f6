// Stand-in for the sign-in service behind LCD login, plain: it answers with the user id and
// token that the host set (its setting), on a later frame as a real sign-in would.
using System;
using System.Collections;
using UnityEngine;

namespace LCD
{
    public static class LcdLogin
    {
        /// <summary>Stand-in only: the account that signs in.</summary>
        public static string UserId = "lcd-user";
        public static string AccessToken = "lcd-token";

        public static void Login(Action<string, string> onLoggedIn)
        {
            new GameObject("LcdLogin").AddComponent<Answer>().Send(onLoggedIn);
        }

        private class Answer : MonoBehaviour
        {
            public void Send(Action<string, string> onLoggedIn)
            {
                StartCoroutine(SendNextFrame(onLoggedIn));
            }

            private IEnumerator SendNextFrame(Action<string, string> onLoggedIn)
            {
                yield return null;
                Destroy(gameObject);
                onLoggedIn(UserId, AccessToken);
            }
        }
    }
}
