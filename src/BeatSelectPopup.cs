/*
 * Runs the music album picker. Under the object named "Beat_Select" it handles only the in-game
 * album title and the guide counter. The picker reads the saved beat from PlayerPrefs and builds a
 * purchase flag for each album. It then waits for the opening animation before enabling the scroll
 * snap, and on each snap it previews that album's sound set and shows either a select button or a
 * price button. Button_Select saves and applies the choice, while CloseButton restores the
 * original set and deactivates the picker once the close animation ends. currentBeat is the album
 * being previewed and OriginBeat is the one saved when the picker opened.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BeatSelectPopup : MonoBehaviour
{
    private SOUND_SET currentBeat;
    private SOUND_SET lastBeat;
    private SOUND_SET OriginBeat;

    private string[] albumTitle;
    private INAPPITEM[] storeKey;
    List<bool> PurchaseInfoList = new List<bool>();

    public TextMeshProUGUI m_AlbumTitle;
    public Image m_AlbumCover;
    public TextMeshProUGUI m_ButtenSelect_Label;
    public GameObject m_Button_Select;
    public GameObject m_Button_Purchase;
    public TextMeshProUGUI m_Button_Purchase_txt;
    public TextMeshProUGUI m_GameSceneAlbumTitle;

    public Sprite[] albumCover;
    public Sound_Manager m_SoundManager;

    public Animator animator;
    public GameObject scrollView;
    public ScrollUtil.ScrollSnap scrollSnap;
    public GameObject btnSelect;

    private void Awake()
    {
        // A saved value above SET_E is reset to 0 both in PlayerPrefs and in the data manager, so
        // the saved beat never lies outside the album range.
        SOUND_SET savedBeat = (SOUND_SET)PlayerPrefs.GetInt("SELECTED_BEAT", 0);

        if (savedBeat > SOUND_SET.SET_E)
        {
            PlayerPrefs.SetInt("SELECTED_BEAT", 0);
            Data_Manager.Instance.m_Current_Sound_Set = currentBeat = 0;
        }
        else
        {
            Data_Manager.Instance.m_Current_Sound_Set = currentBeat = savedBeat;
        }
    }

    void OnEnable()
    {
        btnSelect.SetActive(false);
        // Both arrays are indexed by the sound-set number.
        albumTitle = new string[5] { "MUSIC_03", "MUSIC_04", "MUSIC_05", "MUSIC_06", "MUSIC_07" };
        storeKey = new INAPPITEM[5] { INAPPITEM.MUSIC_2, INAPPITEM.MUSIC_2, INAPPITEM.MUSIC_3, INAPPITEM.MUSIC_4, INAPPITEM.MUSIC_5 };

        if (transform.name == "Beat_Select")
        {
            m_GameSceneAlbumTitle.text = Lean.Localization.LeanLocalization.GetTranslation(albumTitle[PlayerPrefs.GetInt("SELECTED_BEAT", 0)]).Text;
            // A count of 0 means the guide has not been counted yet, so this counts it and starts
            // the timer. At a count of 4, the 30-second timer in CheckTime runs instead.
            int changeBeatCount = PlayerPrefs.GetInt("BeatChangeGuideCount", 0);

            if (changeBeatCount == 0)
            {
                Show_Beat_Change_Guide();
                StartCoroutine(CheckShowTime());
            }
            else if (changeBeatCount == 4)
            {
                StartCoroutine(CheckTime());
            }
        }
        else
        {
            PurchaseInfoList.Clear();
            lastBeat = SOUND_SET.SET_E;
            currentBeat = OriginBeat = (SOUND_SET)PlayerPrefs.GetInt("SELECTED_BEAT", 0);

            // Adds one entry for each sound set from 0 through SET_E. Entry 0 is always marked
            // owned, so its purchase button never shows. The other entries come from PlayerData
            // under one-based names; for example, index 2 checks "ALBUM_3".
            for (int i = 0; i < (int)lastBeat + 1; i++)
            {
                string _ALBUM = "ALBUM_" + (i + 1);
                if (i == 0)
                {
                    PurchaseInfoList.Add(true);
                }
                else
                {
                    PurchaseInfoList.Add(PlayerData.instance.CheckMusicItem(_ALBUM));
                }
            }
        }
        scrollView.SetActive(false);
        StartCoroutine(ScrollReload());
    }

    /// <summary>
    /// Waits two frames, then until the animator is in "End", before showing the list and snapping
    /// it to the saved album. The "Beat_Select" object shows only the title, so it skips this.
    /// </summary>
    public IEnumerator ScrollReload()
    {
        if (transform.name == "Beat_Select")
        {
            yield break;
        }

        yield return null;
        yield return null;

        while(!animator.GetCurrentAnimatorStateInfo(0).IsName("End"))
        {
            yield return null;
        }
        yield return null;
        scrollView.SetActive(true);
        scrollSnap.onLerpComplete.RemoveAllListeners(); // clear to ensure listener is only added once per enable
        // Every finished snap previews the album at the new index.
        scrollSnap.onLerpComplete.AddListener(delegate () { OnSelected(scrollSnap.CurrentIndex); });

        btnSelect.SetActive(true);
        // Starts the list on the saved album, and SetAlbumImage sets that album's buttons straight
        // away.
        scrollSnap.MoveToIndex((int)OriginBeat);
        SetAlbumImage(OriginBeat);
    }

    /// <summary>
    /// Also switches the live sound set, so the album can be heard before it is confirmed.
    /// </summary>
    public void OnSelected(int idx)
    {
        Data_Manager.Instance.m_Current_Sound_Set = currentBeat = (SOUND_SET)idx;
        SetBeat(currentBeat);
        SetAlbumImage(currentBeat);
    }

    /// <summary>
    /// Adds 5 to a total stored in PlayerPrefs every five seconds, so time counted during earlier
    /// enables carries over. When the total reaches 30, the guide count is raised twice, once here
    /// and once in Show_Beat_Change_Guide, taking it from 4 to 6.
    /// </summary>
    IEnumerator CheckTime()
    {
        while(true)
        {
            yield return new WaitForSeconds(5f);
            int time = PlayerPrefs.GetInt("Beat_Change_Guide_Time", 0);
            PlayerPrefs.SetInt("Beat_Change_Guide_Time", time + 5);

            if (time + 5 >= 30)
            {
                PlayerPrefs.SetInt("BeatChangeGuideCount", PlayerPrefs.GetInt("BeatChangeGuideCount", 0) + 1);
                Show_Beat_Change_Guide();
                yield break;
            }
        }
    }

    IEnumerator CheckShowTime()
    {
        int count = 0;

        while(true)
        {
            yield return new WaitForSeconds(5f);
            count += 5;
            if (count >= 30)
            {
            }
        }
    }

    void Show_Beat_Change_Guide()
    {
        PlayerPrefs.SetInt("BeatChangeGuideCount", PlayerPrefs.GetInt("BeatChangeGuideCount", 0) + 1);
    }

    void Show_Beat_Get_Guide()
    {

    }

    /// <summary>
    /// An owned album shows the select button, labelled with MUSIC_08 if it is the album saved when
    /// the picker opened and MUSIC_02 otherwise. An album that is not owned shows the purchase
    /// button with its store price.
    /// </summary>
    void SetAlbumImage(SOUND_SET select)
    {
        if (PurchaseInfoList[(int)select])
        {
            m_Button_Select.SetActive(true);
            m_Button_Purchase.SetActive(false);

            if (OriginBeat == select)
            {
                m_ButtenSelect_Label.text = Lean.Localization.LeanLocalization.GetTranslation("MUSIC_08").Text;
            }
            else
            {
                m_ButtenSelect_Label.text = Lean.Localization.LeanLocalization.GetTranslation("MUSIC_02").Text;
            }
        }
        else
        {
            m_Button_Select.SetActive(false);
            m_Button_Purchase.SetActive(true);

            // The store item for a sound set is the set's number plus 5 in INAPPITEM, so set 2
            // maps to item value 7. If no product is found, the price text keeps its previous
            // value.
            INAPPITEM item = (INAPPITEM)((int)select + 5);
            UnityEngine.Purchasing.Product product = InApp_Manager.Instance.GetProduct(item);
            if (product != null)
            {
                m_Button_Purchase_txt.text = product.metadata.localizedPriceString;
            }
        }
    }

    void SetBeat(SOUND_SET select)
    {
        m_SoundManager.ChangeSet(select);
    }

    public void Select_Previous()
    {
        scrollSnap.SnapToPrev();
    }

    public void Select_Forward()
    {
        scrollSnap.SnapToNext();
    }

    public void Button_Select()
    {
        if (m_ButtenSelect_Label.text == "Playing")
        {
            return;
        }

        // The preview has already called ChangeSet for currentBeat, so this applies it again
        // before the choice is saved.
        if (currentBeat != OriginBeat)
        {
            m_SoundManager.ChangeSet(currentBeat);
        }

        m_GameSceneAlbumTitle.text = Lean.Localization.LeanLocalization.GetTranslation(albumTitle[(int)currentBeat]).Text;

        // Saving here makes this choice the OriginBeat the next time the picker is enabled.
        PlayerPrefs.SetInt("SELECTED_BEAT", (int)currentBeat);
        gameObject.SetActive(false);
        Data_Manager.Instance.m_Current_Sound_Set = currentBeat;
        Data_Manager.Instance.state = MENU_STATE.NONE;
        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND, null);
    }

    public void Button_Purchase()
    {
        // The index is captured now so the callback marks the album shown when the purchase began,
        // even if the list scrolls before the purchase completes.
        int buyID = (int)currentBeat;
        // Assigning the shared static callback replaces any callback set by an earlier purchase.
        InApp_Manager.OnComplete = delegate ()
        {
            string _ALBUM = "ALBUM_" + (buyID + 1);
            PurchaseInfoList[buyID] = true;

            SetAlbumImage((SOUND_SET)buyID);
        };

        InApp_Manager.Instance.BuyProductID(storeKey[(int)currentBeat]);
    }

    /// <summary>
    /// Ignored while any animation other than "End" is playing. Otherwise it undoes the preview by
    /// restoring the original set, then starts the close animation.
    /// </summary>
    public void CloseButton()
    {
        if (!IsPlaying)
        {
            scrollView.SetActive(false);
            if (currentBeat != OriginBeat)
            {
                Data_Manager.Instance.m_Current_Sound_Set = OriginBeat;
                m_SoundManager.ChangeSet(OriginBeat);
            }
            animator.SetTrigger("close");
            StartCoroutine(CloseTransition());
            Data_Manager.Instance.state = MENU_STATE.NONE;
        }
    }

    /// <summary>
    /// Switches the preview to SET_B without moving the scroll view.
    /// </summary>
    public void ForceScroll_2()
    {
        currentBeat = SOUND_SET.SET_B;
        SetBeat(currentBeat);
        SetAlbumImage(currentBeat);
    }

    /// <summary>
    /// The coroutine started here only waits 60 seconds in five-second steps and then ends.
    /// </summary>
    public void StartCheckBeatGetGuideCheck()
    {
        StartCoroutine("CheckTime1min");
    }

    IEnumerator CheckTime1min()
    {
        int count = 0;
        while (true)
        {
            yield return new WaitForSeconds(5f);
            count += 5;
            if (count >= 60)
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// Waits one frame so the "close" trigger can leave the "End" state before IsPlaying is tested.
    /// </summary>
    IEnumerator CloseTransition()
    {
        yield return null;

        while (IsPlaying)
        {
            yield return null;
        }
        yield return null;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// True whenever layer 0 is in any state other than "End", which includes both the opening and
    /// closing animations.
    /// </summary>
    public bool IsPlaying
    {
        get
        {
            return !animator.GetCurrentAnimatorStateInfo(0).IsName("End");
        }
    }
}
