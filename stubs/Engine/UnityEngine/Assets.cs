// Stand-in for the engine's ScriptableObject and the editor attributes HideInInspector and
// CreateAssetMenu (they only change what the editor shows).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
    }
}
