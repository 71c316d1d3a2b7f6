/*
 * Combinable flags in bits 24 to 26, leaving the low 24 bits clear.
 */
using System;

[Flags]
public enum tk2dTileFlags
{
    None = 0,
    FlipX = 0x01 << 24,   // 16777216
    FlipY = 0x02 << 24,     // 33554432
    Rot90 = 0x04 << 24,     // 67108864
}
