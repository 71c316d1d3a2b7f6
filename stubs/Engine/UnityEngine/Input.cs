// Stand-in for the engine's Input: the device's readings, which the host (a test or the example) sets.
namespace UnityEngine
{
    public static class Input
    {
        // The device's acceleration in g; the setter is the stand-in's, for the host.
        public static Vector3 acceleration { get; set; }
    }
}
