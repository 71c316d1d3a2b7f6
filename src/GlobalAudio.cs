using Rennelor;
using UnityEngine;

/// <summary>
/// The interface sounds every scene shares.
/// </summary>
public class GlobalAudio : MonoBehaviourSingleton<GlobalAudio>
{
    public AudioClip Click;
    public AudioClip Confirm;
}
