using UnityEngine;
using System;

namespace Version
{
    /// <summary>
    /// Exposes one static read-only integer revision field, set to zero.
    /// </summary>
    public static class BuildRevision
    {
        public static readonly int kSvnRevision = 0;
    }
}
