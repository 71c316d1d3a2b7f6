using UnityEngine;

namespace Rennelor.Tools.Assertions
{
    /// <summary>
    /// Reports a broken expectation in the log; the caller goes on.
    /// </summary>
    public static class Assert
    {
        public static void That(bool condition, string message)
        {
            if (!condition)
                Fail(message);
        }

        public static void Fail(string message)
        {
            Debug.LogError("Assertion failed: " + message);
        }
    }
}
