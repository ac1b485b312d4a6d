using System.Collections.Generic;
using UnityEngine;

// The beat: one looping stem per number 2 .. 4096 (m_AudioList, in that order), all playing in step.
// A stem is heard only while its number is on the board, and the panels of that number dance.
public class Sound_Manager : MonoBehaviour
{
    static Sound_Manager _instance;

    public List<AudioSource> m_AudioList;
    public AudioSource m_MainBGM;

    SOUND_SET m_SoundSet;
    SOUND_SET m_DanceSet;
    bool[] m_IsHeard = new bool[12];
    int m_BoardMask;

    void Awake()
    {
        _instance = this;

        for (int i = 0; i < m_AudioList.Count; i++)
        {
            m_AudioList[i].loop = true;
        }
        m_MainBGM.loop = true;

        ChangeSet(SOUND_SET.SET_A);
    }

    public static float GetSoundTime()
    {
        return _instance.m_AudioList[0].clip.length;
    }

    public void Init()
    {
        ChangeSet(Data_Manager.Instance.m_Current_Sound_Set);
        StartAudioAnyway();
    }

    // One stem a number, loaded by album and number, e.g. Sound/SET_A_2.
    public void ChangeSet(SOUND_SET set)
    {
        bool isPlaying = m_AudioList[0].isPlaying;
        m_SoundSet = set;

        for (int i = 0; i < m_AudioList.Count; i++)
        {
            m_AudioList[i].clip = Resources.Load<AudioClip>("Sound/" + set + "_" + (2 << i));
        }

        if (isPlaying)
        {
            StartAudioAnyway();
        }
    }

    // Play starts a source from the beginning, so all the stems start in step.
    public void StartAudioAnyway()
    {
        for (int i = 0; i < m_AudioList.Count; i++)
        {
            m_AudioList[i].Play();
        }
    }

    public void StopBeatSound(int index)
    {
        m_AudioList[index].volume = 0f;
        m_IsHeard[index] = false;
    }

    public void StopAllMusic()
    {
        for (int i = 0; i < m_AudioList.Count; i++)
        {
            m_AudioList[i].Stop();
        }
        m_MainBGM.Stop();
    }

    void Update()
    {
        Data_Manager data = Data_Manager.Instance;
        if (data == null)
            return;

        int mask = 0;
        bool isNewHeard = false;
        for (int i = 0; i < m_AudioList.Count; i++)
        {
            if (data.Cell_Count[i] > 0)
                mask |= 1 << i;

            bool isHeard = data.Cell_Count[i] > 0 && m_AudioList[i].isPlaying;
            if (isHeard && !m_IsHeard[i])
                isNewHeard = true;
            m_IsHeard[i] = isHeard;
        }

        // A stem newly heard: the stems get the BGM setting's volume, then the unheard are silenced.
        if (isNewHeard)
            data.SetBeatSound();
        for (int i = 0; i < m_AudioList.Count; i++)
        {
            if (!m_IsHeard[i])
                StopBeatSound(i);
        }

        // The panels of a heard number dance, to the album now playing.
        bool isNewSet = m_DanceSet != m_SoundSet;
        m_DanceSet = m_SoundSet;
        foreach (Panel_Script panel in data.m_BlockCreate_Manager.m_Panel_List)
        {
            int i = ArrayNum(panel.m_BlockNum);
            if (i < 0)
                continue;

            if (m_IsHeard[i] && (!panel.isBeatAnimation || isNewSet))
                panel.StartAnimation(m_SoundSet);
            else if (!m_IsHeard[i] && panel.isBeatAnimation)
                panel.StopAnimation();
        }

        // The numbers on the board changed in a game with no window open: a collection may be reached.
        if (mask != m_BoardMask && MainSceneScript.isGameStarted && data.state == MENU_STATE.NONE)
        {
            m_BoardMask = mask;
            CheckCollection(data);
        }
    }

    // A collection item is won when the numbers on the board are exactly its 12 flags.
    void CheckCollection(Data_Manager data)
    {
        foreach (MusicCollectionDataSet dataSet in data.gamedata.musicCollectionDataSet)
        {
            foreach (MusicCollectionData item in dataSet.missionData)
            {
                if (PlayerData.instance.CheckCollectionStatus(dataSet.set, item.key))
                    continue;

                bool isMatch = true;
                for (int i = 0; i < 12; i++)
                {
                    if (item.collectionData[i] != (data.Cell_Count[i] > 0))
                        isMatch = false;
                }

                if (isMatch)
                {
                    PlayerData.instance.SetCollectionStatus(dataSet.set, item.key);
                    data.m_CollectionGetPopup.SetItem(item);
                    return;
                }
            }
        }
    }

    int ArrayNum(int num)
    {
        for (int i = 0; i < 12; i++)
        {
            if (num == 2 << i)
                return i;
        }
        return -1;
    }
}
