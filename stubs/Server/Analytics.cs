// The stand-in's analytics endpoints: /track, /store and /alias take a JSON array of events,
// print it and keep it, and answer {"status":"success"}.
using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json.Linq;

public partial class StandInServer
{
    private readonly List<KeyValuePair<string, JObject>> _analyticsReceived = new List<KeyValuePair<string, JObject>>();

    /// <summary>Every analytics event received so far, with the endpoint it came to.</summary>
    public List<KeyValuePair<string, JObject>> AnalyticsReceived
    {
        get { lock (this) return new List<KeyValuePair<string, JObject>>(_analyticsReceived); }
    }

    partial void HandleAnalytics(HttpListenerContext context, ref bool handled)
    {
        string endpoint = context.Request.Url.AbsolutePath.Trim('/');
        if (context.Request.HttpMethod != "POST" || (endpoint != "track" && endpoint != "store" && endpoint != "alias"))
            return;

        handled = true;
        string body = ReadBody(context.Request);
        int failure = _failures.FindIndex(f => f.Key == "/" + endpoint);
        if (failure >= 0)
        {
            int status = _failures[failure].Value;
            _failures.RemoveAt(failure);
            Reply(context, status, Error("Test", status, "Failure asked for by the test"));
            return;
        }
        Console.WriteLine("analytics /" + endpoint + ": " + body);
        foreach (JObject analyticsEvent in JArray.Parse(body))
            _analyticsReceived.Add(new KeyValuePair<string, JObject>(endpoint, analyticsEvent));
        Reply(context, 200, "{\"status\":\"success\"}");
    }
}
