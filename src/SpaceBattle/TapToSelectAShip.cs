using UnityEngine;

namespace SpaceBattle
{
    /// <summary>
    /// The "tap to continue" prompt under a battle panel; the panel shows it when it takes taps.
    /// </summary>
    public class TapToSelectAShip : MonoBehaviour
    {
    }
}
