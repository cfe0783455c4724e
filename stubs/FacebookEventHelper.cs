// Stand-in for the Facebook analytics SDK helper: prints what it is given and keeps it in Sent.
using System;
using System.Collections.Generic;

public static class FacebookEventHelper
{
    public static readonly List<string> Sent = new List<string>();

    public static void TrackAppActivateEvent()
    {
        Sent.Add("TrackAppActivateEvent");
        Console.WriteLine("[FacebookEventHelper] TrackAppActivateEvent");
    }
}
