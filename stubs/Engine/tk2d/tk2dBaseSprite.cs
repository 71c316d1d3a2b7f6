// Stand-in for 2D Toolkit's tk2dBaseSprite: inert, it keeps its colour, scale and the name of the
// sprite it shows.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color { get; set; } = Color.white;

    public Vector3 scale { get; set; } = Vector3.one;

    public string CurrentSpriteName { get; private set; }

    public void SetSprite(string spriteName)
    {
        CurrentSpriteName = spriteName;
    }
}
