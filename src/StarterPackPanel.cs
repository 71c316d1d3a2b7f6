using UnityEngine;

/// <summary>
/// The panel that offers the current starter pack; the hub shows and hides it.
/// </summary>
public class StarterPackPanel : MonoBehaviour
{
}
