// Stand-in for the MtFeels haptics plugin: the device's vibration, printed.
using System;

public static class MtFeels
{
    public enum FeedBack
    {
        IMPACT
    }

    public static void Trigger(FeedBack feedBack)
    {
        Console.WriteLine("[MtFeels] Trigger " + feedBack);
    }
}
