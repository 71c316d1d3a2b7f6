// Stand-in for 2D Toolkit's tk2dCamera: inert, it keeps the zoom factor it was given (1 is no zoom).
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    public float ZoomFactor { get; set; } = 1f;
}
