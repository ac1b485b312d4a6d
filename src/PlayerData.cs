using System;
using System.Collections.Generic;
using UnityEngine;

// The player's save: JSON through JsonUtility, kept in PlayerPrefs under SAVE_KEY.
[Serializable]
public class PlayerData
{
    const string SAVE_KEY = "PLAYER_DATA";

    private static PlayerData m_Instance;

    // Loads the save on first use, and again after it is set to null.
    public static PlayerData instance
    {
        get
        {
            if (m_Instance == null)
            {
                string json = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
                m_Instance = string.IsNullOrEmpty(json) ? new PlayerData() : JsonUtility.FromJson<PlayerData>(json);
            }
            return m_Instance;
        }
        set
        {
            m_Instance = value;
        }
    }

    [SerializeField]
    private int coin;
    public int totalStar;
    public int lastOpenLevel;
    public int dailyRewardTime;
    public long lastDailyRewardDate;
    public int selectedBgm = -1;
    public BGMSlot[] slots = new BGMSlot[0];
    // 0 shuffle, 1 remove 2s, 2 remove 4s, 3 add moves, 4 hammer.
    public int[] items = new int[5];
    public List<string> musicItems = new List<string>();
    public List<ScoreData> scoreList = new List<ScoreData>();
    public List<MusicCollectionDataStatus> collectionStatus = new List<MusicCollectionDataStatus>();

    // Saved at once, since the coin callers do not save.
    public int Coin
    {
        get
        {
            return coin;
        }
        set
        {
            coin = value;
            Save();
        }
    }

    public void Save()
    {
        PlayerPrefs.SetString(SAVE_KEY, JsonUtility.ToJson(this));
        PlayerPrefs.Save();
    }

    // Replaces the save with json (throws if it is not a save); instance is read again once set to null.
    public static void SaveFromJson(string json)
    {
        JsonUtility.FromJson<PlayerData>(json);
        PlayerPrefs.SetString(SAVE_KEY, json);
        PlayerPrefs.Save();
    }

    public ScoreData GetScore(int stageNum)
    {
        foreach (ScoreData score in scoreList)
        {
            if (score.stage == stageNum)
            {
                return score;
            }
        }

        ScoreData newScore = new ScoreData();
        newScore.stage = stageNum;
        scoreList.Add(newScore);
        return newScore;
    }

    // The stage after the highest cleared one is open (0 when none is cleared).
    public void UpdateLastOpenLevel()
    {
        lastOpenLevel = Mathf.Max(lastOpenLevel, 0);
        foreach (ScoreData score in scoreList)
        {
            if (score.star > 0)
            {
                lastOpenLevel = Mathf.Max(lastOpenLevel, score.stage + 1);
            }
        }
        Save();
    }

    public int GetItemCount(int itemIndex)
    {
        return items[itemIndex];
    }

    public void UseItem(int itemIndex)
    {
        if (items[itemIndex] > 0)
        {
            items[itemIndex]--;
        }
        Save();
    }

    public void AddItem(int itemIndex, int count)
    {
        items[itemIndex] += count;
        Save();
    }

    public void AddMusicItem(string albumKey)
    {
        if (!musicItems.Contains(albumKey))
        {
            musicItems.Add(albumKey);
        }
        Save();
    }

    public bool CheckMusicItem(string albumKey)
    {
        return musicItems.Contains(albumKey);
    }

    public MusicCollectionDataStatus GetCollectionStatus(int set)
    {
        foreach (MusicCollectionDataStatus status in collectionStatus)
        {
            if (status.set == set)
            {
                return status;
            }
        }

        MusicCollectionDataStatus newStatus = new MusicCollectionDataStatus();
        newStatus.set = set;
        collectionStatus.Add(newStatus);
        return newStatus;
    }

    public bool CheckCollectionStatus(int set, string key)
    {
        return GetCollectionStatus(set).keys.Contains(key);
    }

    public int CheckCollectionStatusCount(MusicCollectionDataSet dataSet)
    {
        int count = 0;
        foreach (MusicCollectionData data in dataSet.missionData)
        {
            if (CheckCollectionStatus(dataSet.set, data.key))
            {
                count++;
            }
        }
        return count;
    }

    // Claims a complete set's reward: its coins, and the set marked as rewarded.
    public void SetCollectionReward(MusicCollectionDataSet dataSet)
    {
        GetCollectionStatus(dataSet.set).isReward = true;
        Save();
        Data_Manager.Instance.AddCoin(dataSet.reward);
    }

    public void SetCollectionStatus(int set, string key)
    {
        MusicCollectionDataStatus status = GetCollectionStatus(set);
        if (!status.keys.Contains(key))
        {
            status.keys.Add(key);
        }
        Save();
    }
}
