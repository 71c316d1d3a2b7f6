using System;
using System.Globalization;
using UnityEngine;

public static class Utils
{
    /// <summary>
    /// The enum value named by value, whatever its case; defaultValue when it names none.
    /// </summary>
    public static T ParseEnum<T>(string value, T defaultValue) where T : struct
    {
        T result;
        return Enum.TryParse(value, true, out result) ? result : defaultValue;
    }

    /// <summary>
    /// The colour written as six hex digits, red, green and blue ("FF8000" is orange); opaque.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        return new Color(r / 255f, g / 255f, b / 255f, 1f);
    }
}
