using System.Collections.Generic;
using System.Text;

/// <summary>
/// One entry of the message table, keyed by a colon-joined path such as "notify:nextday".
/// </summary>
public class MessageTemplate
{
    public string key;
    public string Text;

    protected static Dictionary<string, MessageTemplate> msData = new Dictionary<string, MessageTemplate>();
    protected static bool msIsInit = false;

    public static Dictionary<string, MessageTemplate> Dic()
    {
        if (!msIsInit)
        {
            msIsInit = true;
            MessageTemplate data = null;

            data = new MessageTemplate();
            data.key = "notify:nextday";
            data.Text = "Your dominoes are waiting! Come back and clear the next level.";
            msData.Add(data.key, data);

            data = new MessageTemplate();
            data.key = "notify:thirdday";
            data.Text = "New levels are ready to topple. Play now!";
            msData.Add(data.key, data);

            data = new MessageTemplate();
            data.key = "notify:fourthday";
            data.Text = "We miss you! Free diamonds and skins are waiting for you.";
            msData.Add(data.key, data);
        }

        return msData;
    }

    /// <summary>
    /// The keys are joined with ':', so Tem("notify", "nextday") looks up "notify:nextday". It
    /// returns null on a miss.
    /// </summary>
    public static MessageTemplate Tem(params object[] keys)
    {
        Dic();
        var stb = new StringBuilder(keys[0].ToString());
        for (int i = 1; i < keys.Length; i++)
        {
            stb.Append(":").Append(keys[i].ToString());
        }

        MessageTemplate temp;
        if (msData.TryGetValue(stb.ToString(), out temp))
            return temp;
        return null;
    }
}
