using UnityEngine;

/// <summary>
/// A picture whose texture arrives later, such as the hub's starter pack icon.
/// </summary>
public class AsyncTexture : MonoBehaviour
{
}
