/*
 * Previews a collection entry by showing its twelve animals and letting the player play its music.
 * Starting a preview saves Data_Manager's Cell_Count, replaces it with one flag per animal and
 * switches the sound set. Stopping the preview, or closing while it plays, restores music chosen
 * by the current game mode. collectionData must be set before the popup is enabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CollectionPreviewPopup : MonoBehaviour
{
    public TextMeshProUGUI title;
    public GameObject[] animals;

    public MusicCollectionData collectionData;

    public PopupClose pupopClose;

    public GameObject btnPlay;
    public GameObject btnStop;

    bool playPreview = false;

    /// <summary>
    /// Holds the Cell_Count array that was live before the preview, so RestoreBGM can put it back.
    /// </summary>
    private int[] cellCount = new int[12];

    private void OnEnable()
    {
        // Every opening starts with the preview stopped.
        playPreview = false;
        title.text = string.Empty;
        for (int i = 0; i < 12; i++)
        {
            animals[i].SetActive(collectionData.collectionData[i]);
        }
        btnStop.SetActive(true);
        btnPlay.SetActive(false);
    }

    public void Close()
    {
        if (playPreview)
        {
            RestoreBGM();
        }

        pupopClose.Close();
    }

    public void ButtonPreview()
    {
        playPreview = !playPreview;

        if (playPreview)
        {
            btnStop.SetActive(false);
            btnPlay.SetActive(true);
            // The old array is kept by reference and a new one is assigned below, so the
            // per-animal writes leave the saved counts untouched.
            cellCount = Data_Manager.Instance.Cell_Count;
            Data_Manager.Instance.m_Sound_Manager.m_MainBGM.Stop();
            Data_Manager.Instance.Cell_Count = new int[12];
            for (int i = 0; i < 12; i++)
            {
                Data_Manager.Instance.Cell_Count[i] = collectionData.collectionData[i] ? 1 : 0;
            }

            // The sound set is musicIdx minus one, so a musicIdx of 1 selects set value 0.
            Data_Manager.Instance.m_Sound_Manager.ChangeSet((SOUND_SET)(collectionData.musicIdx - 1));
            Data_Manager.Instance.m_Sound_Manager.StartAudioAnyway();
        }
        else
        {
            btnStop.SetActive(true);
            btnPlay.SetActive(false);
            RestoreBGM();
        }
    }

    public void RestoreBGM()
    {
        // Outside stage select, the saved counts and the current set come back. In stage select,
        // the selected slot's music plays. With no slot selected (-1), all music stops and the
        // main BGM resumes.
        if (MainSceneScript.mode != GameMode.StageSelect)
        {
            Data_Manager.Instance.Cell_Count = cellCount;
            Data_Manager.Instance.m_Sound_Manager.ChangeSet(Data_Manager.Instance.m_Current_Sound_Set);
            Data_Manager.Instance.m_Sound_Manager.StartAudioAnyway();
        }
        else if(PlayerData.instance.selectedBgm>-1)
        {
            Data_Manager.Instance.Cell_Count = PlayerData.instance.slots[PlayerData.instance.selectedBgm].bgmData;

            Data_Manager.Instance.m_Sound_Manager.ChangeSet((SOUND_SET)PlayerData.instance.slots[PlayerData.instance.selectedBgm].musicSet);
            Data_Manager.Instance.m_Sound_Manager.StartAudioAnyway();
        }
        else
        {
            Data_Manager.Instance.m_Sound_Manager.StopAllMusic();
            Data_Manager.Instance.m_Sound_Manager.m_MainBGM.Play();
        }
    }
}
