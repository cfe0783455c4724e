// Stand-in for the MtFeels haptics plugin: the device's vibration, printed and kept in Sent.
using System;
using System.Collections.Generic;

public static class MtFeels
{
    public enum FeedBack
    {
        IMPACT
    }

    public static readonly List<string> Sent = new List<string>();

    public static void Trigger(FeedBack feedBack)
    {
        Sent.Add("Trigger " + feedBack);
        Console.WriteLine("[MtFeels] Trigger " + feedBack);
    }
}
