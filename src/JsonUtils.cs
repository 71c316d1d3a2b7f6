using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class JsonUtils
{
    /// <summary>
    /// The JSON indented for reading in a log; text that isn't JSON comes back as it was.
    /// </summary>
    public static string FormatJson(string json)
    {
        try
        {
            return JToken.Parse(json).ToString(Formatting.Indented);
        }
        catch (JsonException)
        {
            return json;
        }
    }
}
