using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-level play statistics: how often each level was played and how many plays its first clear
/// took. Kept as JSON through GameData.SetLevelData/GetLevelData.
/// </summary>
public class LevelDataManager : MonoBehaviour
{
    [Serializable]
    private class LevelData
    {
        public int Index;
        public int TotalTimes;
        public int FirstClearTimes;
    }

    [Serializable]
    private class LevelDataList
    {
        public List<LevelData> Levels = new List<LevelData>();
    }

    public static LevelDataManager Instance { get; private set; }

    private LevelDataList m_Data;

    private void Awake()
    {
        Instance = this;

        string json = GameData.GetLevelData();
        m_Data = string.IsNullOrEmpty(json) ? new LevelDataList() : JsonUtility.FromJson<LevelDataList>(json);
    }

    public void AddPlayTimes(int index)
    {
        GetOrAddData(index).TotalTimes++;
        Save();
    }

    /// <summary>
    /// Only the first clear is kept: it records how many plays the level had taken by then.
    /// </summary>
    public void SetLevelClear(int index)
    {
        LevelData data = GetOrAddData(index);
        if (data.FirstClearTimes == 0)
        {
            data.FirstClearTimes = data.TotalTimes;
            Save();
        }
    }

    public int GetTotalTimes(int index)
    {
        LevelData data = FindData(index);
        return data != null ? data.TotalTimes : 0;
    }

    /// <summary>
    /// 0 while the level has not been cleared.
    /// </summary>
    public int GetFirstClearTimes(int index)
    {
        LevelData data = FindData(index);
        return data != null ? data.FirstClearTimes : 0;
    }

    private LevelData FindData(int index)
    {
        return m_Data.Levels.Find(x => x.Index == index);
    }

    private LevelData GetOrAddData(int index)
    {
        LevelData data = FindData(index);
        if (data == null)
        {
            data = new LevelData();
            data.Index = index;
            m_Data.Levels.Add(data);
        }
        return data;
    }

    private void Save()
    {
        GameData.SetLevelData(JsonUtility.ToJson(m_Data));
    }
}
