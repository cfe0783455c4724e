// Stand-in for the AppsFlyer analytics SDK helper: prints what it is given and keeps it in Sent;
// once StopTracking is called it sends nothing more.
using System;
using System.Collections.Generic;

public static class AppsFlyerEventHelper
{
    public static readonly List<string> Sent = new List<string>();
    public static bool TrackingStopped;

    private static void Send(string entry)
    {
        if (TrackingStopped) return;
        Sent.Add(entry);
        Console.WriteLine("[AppsFlyerEventHelper] " + entry);
    }

    public static void Init(string devKey, string appId)
    {
        Send("Init " + devKey + " " + appId);
    }

    public static void StopTracking()
    {
        Send("StopTracking");
        TrackingStopped = true;
    }
}
