/*
 * Spawn distances; Random is 0, then Short, Medium and Long.
 */
using System;

namespace CMS
{
    public enum SpawnDistance
    {
        Random,
        Short,
        Medium,
        Long
    }
}
