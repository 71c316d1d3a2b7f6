/*
 * Spawn directions; Random is 0, the default for an unset field.
 */
using System;

namespace CMS
{
    public enum SpawnDirection
    {
        Random,
        Behind,
        Infront,
        Left,
        Right
    }
}
