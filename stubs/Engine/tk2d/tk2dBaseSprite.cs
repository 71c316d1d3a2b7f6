// Stand-in for 2D Toolkit's tk2dBaseSprite: inert, it keeps its colour and scale.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color { get; set; } = Color.white;

    public Vector3 scale { get; set; } = Vector3.one;
}
