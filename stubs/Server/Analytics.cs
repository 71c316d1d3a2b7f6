// The stand-in's analytics endpoints: /track, /store and /alias take a JSON array of events,
// print it and keep it, and answer {"status":"success"}.
using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json.Linq;

public partial class StandInServer
{
    /// <summary>Every analytics event received, with the endpoint it came to.</summary>
    public readonly List<KeyValuePair<string, JObject>> AnalyticsReceived = new List<KeyValuePair<string, JObject>>();

    partial void HandleAnalytics(HttpListenerContext context, ref bool handled)
    {
        string endpoint = context.Request.Url.AbsolutePath.Trim('/');
        if (context.Request.HttpMethod != "POST" || (endpoint != "track" && endpoint != "store" && endpoint != "alias"))
            return;

        handled = true;
        string body = ReadBody(context.Request);
        Console.WriteLine("analytics /" + endpoint + ": " + body);
        foreach (JObject analyticsEvent in JArray.Parse(body))
            AnalyticsReceived.Add(new KeyValuePair<string, JObject>(endpoint, analyticsEvent));
        Reply(context, 200, "{\"status\":\"success\"}");
    }
}
