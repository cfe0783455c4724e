// Stand-in for the RenveVan analytics SDK helper: prints what it is given and keeps it in Sent;
// ConvertFromUnixTimestamp is its real time conversion.
using System;
using System.Collections.Generic;
using System.Globalization;

public static class RenveVanHelper
{
    public enum ADS_FAILED
    {
        None,
        Cooldown,
        NetworkNotReachable,
        NotReady,
        UserCancel
    }

    public static readonly List<string> Sent = new List<string>();

    private static void Send(string entry)
    {
        Sent.Add(entry);
        Console.WriteLine("[RenveVanHelper] " + entry);
    }

    public static void Track(string eventName, params object[] args)
    {
        string entry = "Track " + eventName;
        foreach (var arg in args)
        {
            entry += " " + Convert.ToString(arg, CultureInfo.InvariantCulture);
        }
        Send(entry);
    }

    public static void TrackADS(string adsType, int action, int placement, ADS_FAILED failed)
    {
        Send("TrackADS " + adsType + " " + action + " " + placement + " " + failed);
    }

    public static DateTime ConvertFromUnixTimestamp(long timestamp)
    {
        return DateTimeOffset.FromUnixTimeSeconds(timestamp).UtcDateTime;
    }
}
