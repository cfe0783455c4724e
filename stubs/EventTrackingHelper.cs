// Stand-in for the event-tracking analytics helper: prints what it is given and keeps it in Sent.
using System;
using System.Collections.Generic;

public static class EventTrackingHelper
{
    public static readonly List<string> Sent = new List<string>();

    public static void TrackEvent(string eventName)
    {
        string entry = "TrackEvent " + eventName;
        Sent.Add(entry);
        Console.WriteLine("[EventTrackingHelper] " + entry);
    }
}
