/*
 * Provides a lazily built, static table of sound definitions keyed by colon-joined names such as
 * "Common:button". Dic fills the table on first use and every lookup calls it first, so Lis and
 * Tem never see an unfilled table. Tem finds one entry by exact key, while Lis returns all entries
 * under a key prefix.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class SoundTemplate
{
	public string key;
	public string MutexSoundID;
    public string MutexAndStopSoundID;
	public string Name;
	public float Delay;
	public bool IsLoop;
	public float Volume;

	/// <summary>
	/// Entries are shared objects, so a change to one returned by Tem or Lis is seen by every later
	/// lookup.
	/// </summary>
	protected static Dictionary<string,SoundTemplate> msData = new Dictionary<string, SoundTemplate > ();
	protected static bool msIsInit = false;
    
    /// <summary>
    /// Matches whole segments: each argument gets a trailing ':' and so does each stored key, so
    /// Lis("Common","bg") builds "Common:bg:" and matches "Common:bg" but would not match a key
    /// "Common:bgm". With no arguments the prefix is empty and all entries match.
    /// </summary>
    public static List<SoundTemplate> Lis(params object[] keys)
    {
        Dic();
        string startkey = string.Empty;
        foreach(var key in keys)
        {
            startkey += key.ToString() + ":";
        }
        List<SoundTemplate> lis = new List<SoundTemplate>();
        foreach (var kv in msData)
        {
            if ((kv.Key.ToString() + ":").StartsWith(startkey))
            {
                lis.Add(kv.Value);
            }
        }
        return lis;
    }
    
    /// <summary>
    /// msIsInit is set before filling, and Add throws on a repeated key, so each new entry here
    /// needs a unique key.
    /// </summary>
    public static Dictionary<string, SoundTemplate> Dic()
	{
        if (!msIsInit)
        {
            msIsInit = true;
            SoundTemplate data = null;

            data = new SoundTemplate ();
			data.key = "Common:button";
			data.MutexSoundID = string.Empty;
            data.MutexAndStopSoundID = string.Empty;
            data.Name = "button";
			data.Delay = 0f;
			data.IsLoop = false;
			data.Volume = 1f;
            msData.Add (data.key, data);

            data = new SoundTemplate ();
			data.key = "Common:bg";
			data.MutexSoundID = string.Empty;
            data.MutexAndStopSoundID = string.Empty;
            data.Name = "bg";
			data.Delay = 0f;
			data.IsLoop = true;
			data.Volume = 1f;
            msData.Add (data.key, data);

			data = new SoundTemplate ();
			data.key = "Common:bounce";
			data.MutexSoundID = string.Empty;
            data.MutexAndStopSoundID = string.Empty;
            data.Name = "bounce";
			data.Delay = 0f;
			data.IsLoop = false;
			data.Volume = 1f;
            msData.Add (data.key, data);
		
			data = new SoundTemplate ();
			data.key = "Common:domino";
			data.MutexSoundID = string.Empty;
            data.MutexAndStopSoundID = string.Empty;
            // Unlike the other entries, this Name holds several colon-separated names.
            data.Name = "domino:domino1:domino2";
			data.Delay = 0f;
			data.IsLoop = false;
			data.Volume = 1f;
			msData.Add (data.key, data);

			data = new SoundTemplate ();
			data.key = "Common:win";
			data.MutexSoundID = string.Empty;
            data.MutexAndStopSoundID = string.Empty;
            data.Name = "win";
			data.Delay = 0f;
			data.IsLoop = false;
			data.Volume = 1f;
			msData.Add (data.key, data);
		
			data = new SoundTemplate ();
			data.key = "Common:fail";
			data.MutexSoundID = string.Empty;
            data.MutexAndStopSoundID = string.Empty;
            data.Name = "fail";
			data.Delay = 0f;
			data.IsLoop = false;
			data.Volume = 1f;
			msData.Add (data.key, data);

			data = new SoundTemplate ();
			data.key = "Common:boom";
			data.MutexSoundID = string.Empty;
            data.MutexAndStopSoundID = string.Empty;
            data.Name = "boom";
			data.Delay = 0f;
			data.IsLoop = false;
			data.Volume = 1f;
			msData.Add (data.key, data);

			data = new SoundTemplate ();
			data.key = "Common:turntable";
			data.MutexSoundID = string.Empty;
            data.MutexAndStopSoundID = string.Empty;
            data.Name = "turntable";
			data.Delay = 0f;
			data.IsLoop = false;
			data.Volume = 1f;
			msData.Add (data.key, data);

			data = new SoundTemplate ();
			data.key = "Common:coins";
			data.MutexSoundID = string.Empty;
            data.MutexAndStopSoundID = string.Empty;
            data.Name = "coins";
			data.Delay = 0f;
			data.IsLoop = false;
			data.Volume = 1f;
			msData.Add (data.key, data);

			data = new SoundTemplate ();
			data.key = "Common:pickup";
			data.MutexSoundID = string.Empty;
            data.MutexAndStopSoundID = string.Empty;
            data.Name = "pickup";
			data.Delay = 0f;
			data.IsLoop = false;
			data.Volume = 1f;
			msData.Add (data.key, data);
		}

		return msData;
	}

	/// <summary>
	/// Joins the keys with ':' and looks up the exact result, returning null when absent;
	/// Tem("Common", "win") reads "Common:win". At least one key is required, since keys[0] is read
	/// unconditionally.
	/// </summary>
	public static SoundTemplate Tem(params object[] keys){
		Dic();
		var stb = new StringBuilder(keys[0].ToString());
		if (keys.Length > 1){
			for (int i=1;i<keys.Length;i++){
				stb.Append(":").Append(keys[i].ToString());
			}
		}
		
		SoundTemplate temp;
		if(msData.TryGetValue(stb.ToString(), out temp))
			return temp;
		return null;
	}
}
