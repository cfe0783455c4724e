// Stand-in for the Modoo ad-attribution tracker: prints what it is given and keeps it in Sent.
using System;
using System.Collections.Generic;

public static class ModooAdTracker
{
    public static readonly List<string> Sent = new List<string>();

    public static void Init()
    {
        Sent.Add("Init");
        Console.WriteLine("[ModooAdTracker] Init");
    }
}
