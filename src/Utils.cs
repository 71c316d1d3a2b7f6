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
    /// The value of TTo with the same name as value (the wire and the content name the same
    /// things in two enums); throws when TTo has no such name.
    /// </summary>
    public static TTo ConvertEnumValue<TFrom, TTo>(TFrom value) where TFrom : struct where TTo : struct
    {
        return (TTo)Enum.Parse(typeof(TTo), value.ToString());
    }

    /// <summary>
    /// The value of TTo with the same name as value; defaultValue when TTo has no such name.
    /// </summary>
    public static TTo ConvertEnumValue<TFrom, TTo>(TFrom value, TTo defaultValue) where TFrom : struct where TTo : struct
    {
        TTo result;
        return Enum.TryParse(value.ToString(), out result) ? result : defaultValue;
    }

    /// <summary>
    /// A colour from "RRGGBB" or "RRGGBBAA", with or without a leading '#'; opaque when the
    /// alpha is left out.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        hex = hex.TrimStart('#');
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }
}
