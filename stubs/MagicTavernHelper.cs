// Stand-in for the MagicTavern analytics SDK helper: prints what it is given and keeps it in Sent.
using System;
using System.Collections.Generic;

public static class MagicTavernHelper
{
    public static readonly List<string> Sent = new List<string>();

    private static void Send(string entry)
    {
        Sent.Add(entry);
        Console.WriteLine("[MagicTavernHelper] " + entry);
    }

    public static void Init(string appId, string appSecret)
    {
        Send("Init " + appId + " " + appSecret);
    }

    public static void TriggerAppStartEvent()
    {
        Send("TriggerAppStartEvent");
    }
}
