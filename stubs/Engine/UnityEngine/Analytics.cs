// Stand-in for the engine's own analytics namespace (UnityEngine.Analytics), which the game names
// but does not call.
namespace UnityEngine.Analytics
{
    public static class Analytics
    {
    }
}
