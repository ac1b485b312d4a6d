/*
 * Picks, keeps and saves the player's daily mission set. On Start it compares today with the date
 * stored in PlayerPrefs and either draws a set from Data_Manager's mission sets or reloads the
 * saved JSON. It then shows the mission mark if a mission is cleared but not yet rewarded.
 * ReportMission advances block-count missions or clears score missions, bumps ClearMissionCount
 * and saves. Each save serializes the missions on the main thread into a shared static string,
 * which a Loom task writes to a main file and a backup file. Loading falls back to the backup,
 * then to a fresh set.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

#region MISSION SYSTEM

public class Mission_Manager : MonoBehaviour
{
    public GameObject[] m_MissionSession;
    MissionDataFileList MissionDataList;
    /// <summary>
    /// Filled with Application.persistentDataPath on first save or load; both file names are
    /// appended to it.
    /// </summary>
    string DataPath;
    /// <summary>
    /// Static, so every Mission_Manager instance shares one lock and one pending text.
    /// </summary>
    static readonly object saveLock = new object();
    static string saveText;

    public List<MissionDataFile> m_CurrentMission = new List<MissionDataFile>();
    public GameObject m_MissionChest;
    public bool isRewardAllClear;
    private List<MissionDataSet> m_MissionList = new List<MissionDataSet>();

    public GameObject m_MissionButton;
    public GameObject m_MissionMark;
    public Animator m_MissionAnimator;
    
    /// <summary>
    /// Counts each clear made in ReportMission; it is stored in and restored from the save file.
    /// </summary>
    public int ClearMissionCount = 0;

    private void Start()
    {
        // DateTime.Today is local midnight, so date differences are whole days: a stored date of
        // yesterday gives TotalDays 1 and draws a new set, while today gives 0 and loads the file.
        DateTime today = DateTime.Today;
        // The stored date; a first launch has none and takes the first branch below.
        DateTime TempDate = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("Mission_Date", today.AddDays(-1).ToBinary().ToString())));
        
        // A first launch creates a set; any later day after the stored date picks a set not used
        // yet; only when the stored date is today or later does the saved file get loaded.
        if (!PlayerPrefs.HasKey("Mission_Date"))
        {
            PlayerPrefs.SetString("Mission_Date",today.ToBinary().ToString());
            CreateNewDailyMission();
            SaveToFile();
        }
        else if ((today - TempDate).TotalDays >= 1)
        {
            PlayerPrefs.SetString("Mission_Date",today.ToBinary().ToString());
            SelectDailyMission();
            SaveToFile();
        }
        else
        {
            LoadFromFile();
            SaveToFile();
        }
        
        // The mark starts hidden and is shown if at least one mission is cleared with its reward
        // still unclaimed.
        MissionMark(false);
        for (int i = 0; i < m_CurrentMission.Count; i++)
        {
            if (m_CurrentMission[i].isCleared == 1 && m_CurrentMission[i].isRewarded == 0)
            {
                MissionMark(true);
                break;
            }
        }
    }

    void CreateNewDailyMission() // 매일 새로운미션 선택 (셋트 선택)
    {
        // Uses a fresh copy of the set list so the random draw always sees Data_Manager's current
        // sets.
        LoadMissionList();

        int setIndex = 0;
        m_CurrentMission.Clear();

        // Picks any set, including one already used; Range's upper bound is exclusive, so the
        // index is 0 to Count - 1.
        setIndex = UnityEngine.Random.Range(0, m_MissionList.Count);

        MissionData[] TempData = m_MissionList[setIndex].missionData;

        for (int i = 0; i < TempData.Length; i++)
        {
            MissionDataFile missionSet = new MissionDataFile();
            missionSet.MissionDescription = TempData[i].languageKey;
            missionSet.MissionProgress = TempData[i].progress;
            missionSet.MissionProgressing = 0;
            missionSet.MissionTarget = TempData[i].target;
            missionSet.RewardCoin = TempData[i].reward;
            missionSet.SetNum = TempData[i].set;
            missionSet.isRewarded = 0;
            missionSet.isCleared = 0;
            // Also writes 3 into the source entry's selectedCount; SelectDailyMission skips any
            // set whose first entry is nonzero there.
            missionSet.SelectedCount = TempData[i].selectedCount = 3;
            m_CurrentMission.Add(missionSet);
        }
    }

    void SelectDailyMission()
    {
        LoadMissionList();

        int setIndex = 0;
        m_CurrentMission.Clear();

        int count = 0;
        // Redraws until it finds a set whose first entry has selectedCount 0. The counter check
        // stops the search after 99 draws, and if none of them finds an unused set,
        // m_CurrentMission stays empty.
        while (true)
        {
            count++;
            if (count >= 100)
            {
                break;
            }

            setIndex = UnityEngine.Random.Range(0, m_MissionList.Count);

            MissionData[] TempData = m_MissionList[setIndex].missionData;

            if (TempData[0].selectedCount != 0)
                continue;

            for (int i = 0; i < TempData.Length; i++)
            {
                MissionDataFile missionSet = new MissionDataFile();
                missionSet.MissionDescription = TempData[i].languageKey;
                missionSet.MissionProgress = TempData[i].progress;
                missionSet.MissionProgressing = 0;
                missionSet.MissionTarget = TempData[i].target;
                missionSet.RewardCoin = TempData[i].reward;
                missionSet.SetNum = TempData[i].set;
                missionSet.isRewarded = 0;
                missionSet.isCleared = 0;
                missionSet.SelectedCount = TempData[i].selectedCount = 3;
                m_CurrentMission.Add(missionSet);
            }
            break;
        }
    }

    void LoadMissionList()
    {
        m_MissionList = new List<MissionDataSet>(Data_Manager.Instance.gamedata.missionSet);
    }

    public void SaveToFile()
    {
        // The path and the missions are read here on the main thread; the worker only writes the
        // text. Saves are written one at a time, each with the newest text, so a late worker
        // never writes an older one.
        if (DataPath == string.Empty || DataPath == null)
        {
            DataPath = Application.persistentDataPath;
        }

        // The new list holds the same MissionDataFile objects as m_CurrentMission, and
        // LoadFromFile may later copy it back after a fallback.
        MissionDataList = new MissionDataFileList();
        MissionDataList.m_MissionData_List = new List<MissionDataFile>();

        MissionDataList.rewardAllClear = isRewardAllClear;

        for (int i = 0, cnt = m_CurrentMission.Count; i < cnt; i++)
        {
            MissionDataList.m_MissionData_List.Add(m_CurrentMission[i]);
        }

        MissionDataList.ClearMissionCount = ClearMissionCount;

        lock (saveLock)
        {
            // Taking the snapshot under the lock keeps it from changing while a worker is writing
            // the previous text.
            saveText = JsonUtility.ToJson(MissionDataList);
        }

        Loom.RunAsync(() =>
        {
            try
            {
                lock (saveLock)
                {
                    string FilePath = "\\MS.bin";
                    string Path = DataPath + FilePath;

                    // FileMode.Create replaces any earlier file, so each save holds only the
                    // newest snapshot. The backup below gets the same text.
                    FileStream file = new FileStream(Path, FileMode.Create);
                    StreamWriter writer = new StreamWriter(file);
                    writer.Write(saveText);
                    writer.Close();

                    string fileBackup = "\\MSb.bin";
                    string backupPath = DataPath + fileBackup;

                    FileStream backupfile = new FileStream(backupPath, FileMode.Create);
                    StreamWriter backupWriter = new StreamWriter(backupfile);
                    backupWriter.Write(saveText);
                    backupWriter.Close();
                }
            }
            catch (Exception e)
            {
                Debug.Log("Mission save failed: " + e.Message);
            }
        });

    }

    /// <summary>
    /// Reads MS.bin. If opening or parsing it throws, it reads MSb.bin instead. If the backup is
    /// missing or fails too, it builds a new set and saves it.
    /// </summary>
    void LoadFromFile()
    {

        if (DataPath == string.Empty || DataPath == null)
        {
            DataPath = Application.persistentDataPath;
        }

        string FilePath = "\\MS.bin";
        string Path = DataPath + FilePath;
        string fileBackup = "\\MSb.bin";
        string backupPath = DataPath + FilePath;
        FileStream file = null;
        try
        {
            file = new FileStream(Path, FileMode.Open);
            StreamReader reader = new StreamReader(file);
            MissionDataList = JsonUtility.FromJson<MissionDataFileList>(reader.ReadToEnd());
            file.Close();
        }
        catch (Exception)
        {
            if (file != null)
            {
                file.Close();
            }
            backupPath = DataPath + fileBackup;
            if (!File.Exists(backupPath))
            {
                // SaveToFile sets MissionDataList from the new set, so the copy step below adds
                // those same missions back.
                CreateNewDailyMission();
                SaveToFile();
            }
            else
            {
                FileStream backUpFile = new FileStream(backupPath, FileMode.Open);

                try
                {
                    StreamReader backupReader = new StreamReader(backUpFile);
                    MissionDataList = JsonUtility.FromJson<MissionDataFileList>(backupReader.ReadToEnd());
                    backUpFile.Close();
                }
                catch (Exception)
                {
                    backUpFile.Close();
                    CreateNewDailyMission();
                    SaveToFile();
                }
            }


        }

        // A parsed file with no missions counts as unusable and is replaced by a new set, the same
        // as a failed read.
        if (MissionDataList != null)
        {
            if (MissionDataList.m_MissionData_List.Count != 0)
            {
                m_CurrentMission.Clear();
                for (int i = 0; i < MissionDataList.m_MissionData_List.Count; i++)
                {
                    m_CurrentMission.Add(MissionDataList.m_MissionData_List[i]);
                }

                ClearMissionCount = MissionDataList.ClearMissionCount;
                isRewardAllClear = MissionDataList.rewardAllClear;
            }
            else
            {
                CreateNewDailyMission();
                SaveToFile();
            }
        }
    }
    
    /// <summary>
    /// A nonzero Score is a score report, and blockNum is then ignored. A Score of 0 is a block
    /// report for blockNum.
    /// </summary>
    public void ReportMission(int blockNum, int Score = 0)
    {
        if (Score != 0)
        {
            // 점수 미션.
            for (int i = m_CurrentMission.Count, j = 0; j < i; j++)
            {
                // Only missions with MissionProgress 0 are score missions. Example: target 500 and
                // Score 620 clears the mission, while Score 480 leaves it open.
                if(m_CurrentMission[j].MissionProgress != 0 || m_CurrentMission[j].MissionTarget > Score || m_CurrentMission[j].isCleared == 1 || m_CurrentMission[j].isRewarded == 1)
                    continue;
                m_CurrentMission[j].isCleared = 1;
                ClearMissionCount++;
                MissionMark(true);
            }
        }
        else
        {
            // 블럭 업적 미션.
            for (int i = m_CurrentMission.Count, j = 0; j < i; j++)
            {
                MissionDataFile missionData = m_CurrentMission[j];

                // Score missions never advance here, because with MissionProgress 0 the check
                // Progressing >= Progress is already true.
                if (blockNum != missionData.MissionTarget || missionData.isCleared == 1 ||
                    missionData.isRewarded == 1 || missionData.MissionProgressing >= missionData.MissionProgress)
                    continue;
                
                // Example: with MissionProgress 3, the third matching report raises Progressing to
                // 3 and clears the mission; the first two only count up.
                missionData.MissionProgressing++;
                if (missionData.MissionProgressing < missionData.MissionProgress)
                    continue;
                // Pins the counter at the goal so the saved progress never exceeds it.
                missionData.MissionProgressing = missionData.MissionProgress;
                missionData.isCleared = 1;
                ClearMissionCount++;
                MissionMark(true);
            }
        }
        // Saves after every report, even one that changed nothing.
        SaveToFile();
    }

    public void MissionMark(bool isOn)
    {
        if(isOn)
        {
            m_MissionMark.SetActive(true);
            m_MissionAnimator.enabled = true;

        }
        else
        {
            m_MissionMark.SetActive(false);
            // Rebind resets the animator to its default state before disabling it, so the mark
            // starts its animation fresh when shown again.
            m_MissionAnimator.Rebind();
            m_MissionAnimator.enabled = false;


        }
    }

    public void MissionButtonActive(bool active)
    {
        m_MissionButton.SetActive(active);
    }
}

/// <summary>
/// The JSON root written to MS.bin and MSb.bin: the missions plus the clear count and the all-clear
/// reward flag.
/// </summary>
[System.Serializable]
public class MissionDataFileList
{
    public int ClearMissionCount;
    public bool rewardAllClear;
    public List<MissionDataFile> m_MissionData_List = new List<MissionDataFile>();
}

/// <summary>
/// One saved mission. isCleared and isRewarded are 0 or 1. MissionTarget is a block number for
/// block missions or a score threshold when MissionProgress is 0. MissionProgressing counts
/// matching blocks up to MissionProgress.
/// </summary>
[System.Serializable]
public class MissionDataFile
{
    public int SetNum;
    public string MissionDescription;
    public int MissionProgress;
    public int MissionProgressing;
    public int MissionTarget;
    public int RewardCoin;
    public int isRewarded;
    public int isCleared;
    public int isClearInfoRewarded;
    public int SelectedCount;
}
#endregion
