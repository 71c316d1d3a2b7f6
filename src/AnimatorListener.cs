/*
 * Relays Animator event messages: the message "end" invokes OnAnimationEnd if a handler is
 * assigned, and any other message is ignored.
 */
using UnityEngine;
using System;
using Version;


public class AnimatorListener : MonoBehaviour
{
    public Action OnAnimationEnd;

    public void SendAnimationEventMessage(string message)
    {
        if (message == "end")
        {
            if (OnAnimationEnd != null)
            {
                OnAnimationEnd();
            }
        }
    }
}
