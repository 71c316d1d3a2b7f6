// Stand-in for the IT_Gesture input plug-in's touch events; the host raises them.
using UnityEngine;

public class IT_Gesture : MonoBehaviour
{
    public delegate void TouchDownPosHandler(Vector2 pos);
    public delegate void Mouse1DownHandler(Vector2 pos);

    public static event TouchDownPosHandler onTouchDownPosE;
    public static event Mouse1DownHandler onMouse1DownE;

    /// <summary>Stand-in only: a finger touches the screen at pos.</summary>
    public static void TouchDown(Vector2 pos)
    {
        if (onTouchDownPosE != null)
            onTouchDownPosE(pos);
    }

    /// <summary>Stand-in only: the left mouse button goes down at pos.</summary>
    public static void Mouse1Down(Vector2 pos)
    {
        if (onMouse1DownE != null)
            onMouse1DownE(pos);
    }
}
