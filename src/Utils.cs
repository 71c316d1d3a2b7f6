using System;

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
}
