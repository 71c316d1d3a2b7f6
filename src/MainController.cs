using Rennelor;
using UnityEngine;

/// <summary>
/// Owns the game's services; kept across scene loads.
/// </summary>
public class MainController : MonoBehaviourSingleton<MainController>
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
