/*
 * Serves as the scene-wide hub for a number-merging puzzle with a classic mode and a stage mode.
 * It keeps the score, coin balance, per-value block counts, sound switches and popup animation
 * state, and other components reach them through the static Instance. Awake registers the instance
 * and loads tables, and Start copies the stored coin balance. Init, when called, runs Initialize,
 * which reads preferences, restores a saved classic game or builds the stage layout, hashes
 * animation names and schedules reminders. During play, AddScore, AddCoin, Play_SFX and
 * PlusCellGetNum are called; a game over flows through GameOver and timed coroutines to a continue
 * window, failure panel or result window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Diagnostics;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;
using Debug = UnityEngine.Debug;

public class Data_Manager : MonoBehaviour, IInit
{
    /// <summary>
    /// Starts at 210, but Awake replaces it with gamedata.MaxStage, so a read before Awake sees the
    /// default.
    /// </summary>
    public static int MAX_STAGE = 210;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; Instance returns null outside that span.
    /// </summary>
    static Data_Manager _instance;
    public static bool isSceneLoading;

    public GameDataObject gamedata;

    [Header("WINDOW")] // for UNITY
    public GameObject m_DailyRewardWindow;

    public GameObject m_StorePopup;
    public GameObject m_ItemStorePopup;
    public CollectionGetPopup m_CollectionGetPopup;
    public CollectionPreviewPopup m_CollectionPreviewPopup;

    [Header("SOUND")] // for UNITY
    public AudioClip[] SFX;

    public AudioSource Audio;
    public AudioSource AudioBGM;

    // Sound Player.
    public Transform SoundManagerParent;
    public bool isSFXOn = true;
    public bool isBGMOn = true;
    public SOUND_SET m_Current_Sound_Set;

    // ---------------------- Stats ---------------------- //
    [Header("STATS")] // for UNITY
    public int[] m_GetNumCell = new int[12];

    /// <summary>
    /// One flag per block value, with index 0 for 2 through index 11 for 4096; a flag turns true
    /// once the matching m_GetNumCell count reaches gamedata.hiddenCellTable at that index.
    /// </summary>
    public bool[] isSuperCell = new bool[12];

    /// <summary>
    /// Restarted by Initialize; SaveGameData stores its elapsed seconds, and ShowEndingPopup adds
    /// them to m_CurrentSecond.
    /// </summary>
    public Stopwatch timer = new Stopwatch();
    /// <summary>
    /// Counts of blocks per value index, raised by BeatSoundAdd and lowered by BeatSoundRemove,
    /// which floors each count at zero.
    /// </summary>
    public int[] Cell_Count = new int[12];

    // ---------------------- CORRECTION ---------------------- //
    public List<Pos_Corrention> m_Emotion_Corrention_List = new List<Pos_Corrention>();
    /// <summary>
    /// Gets fourteen offset sets per CorrectionAdd call, in the same order as the list above, with
    /// values in tens rather than hundredths.
    /// </summary>
    public List<Pos_Corrention> m_NGUI_Emotion_Corrention_List = new List<Pos_Corrention>();

    private struct SFXStruct
    {
        public SFX sfx;
        public bool[] state;
    }

    [Header("MANAGER")] // for UNITY
    public BGPanel_Manager m_BGPanel_Manager;

    public BlockCreate_Manager m_BlockCreate_Manager;
    public Touch_Manager m_Touch_Manager;
    public Button_Manager m_Button_Manager;
    public Sound_Manager m_Sound_Manager;
    public Mission_Manager m_Mission_Manager;
    public Particle_Manager m_Particle_Manager;

    [Header("SCORE")] // for UNITY
    public int m_Score;

    public List<int> m_StageScore;
    public List<int> m_StageStar;
    public GameObject m_ScoreDummyPosition;
    public GameObject m_StageScoreDummyPosition;
    public StageData m_StageData;
    public UIClassicInfo m_TopInfo_Classic;
    public UIStageInfo m_TopInfo_Stage;

    [Header("COIN")] // for UNITY
    public int m_Coin;

    public int m_GetCoin;
    public Animator m_Label_MainCoinAnimator;
    public TextMeshProUGUI m_Label_MainCoin;
    public TextMeshProUGUI m_Label_DailyMissionCoin;
    public TextMeshProUGUI m_Label_ItemStoreCoin;
    public GameObject m_CoinGlow;

    [Header("CREATE")] // for UNITY
    public bool isExistHighNum256;

    public bool isExistHighNum1024;

    [Header("GAMEOVER")] // for UNITY
    public bool isGameOver;

    public bool isWarning;
    /// <summary>
    /// Restored from the save file; once it reaches 11 on a board that is not stage-full,
    /// GameOverText offers no continue.
    /// </summary>
    public int m_Continue_Count;
    public GameObject m_GameOver_Text;
    public GameObject m_GameOver_Window;
    public int m_currentHighestNum;
    public GameObject m_Result_Window;
    public GameObject m_ResultStage_Window;
    public GameObject m_PopupClear;

    [Header("LOADING")] // for UNITY
    public GameObject m_LoadingScreen;

    public GameObject m_startStageAction;

    [Header("POPUP_ANIMATION")] // for UNITY
    public GameObject m_PopupOpenObj;

    public GameObject m_PopupCloseObj;
    public Animator m_Popup_Open_Animator;
    public Animator m_Popup_Close_Animator;
    /// <summary>
    /// Tells PopupAnimationEnd whether the clip that finished was an open or a close; it is reset
    /// to NONE there.
    /// </summary>
    POPUP_ANIM_STATE popup_state;

    public Animator m_WarningMove5;

    public bool isNightMode;

    public MENU_STATE state;
    public int lastHighScore;

    public bool tempCreate;

    public string timeCost;

    /// <summary>
    /// Seconds of play carried in from a loaded save; ShowEndingPopup adds the running timer to it.
    /// </summary>
    public float m_CurrentSecond;
    public Transform[] m_EndingCellPos;
    public GameObject m_EndingCell;
    public GameObject m_EndingPopUp;

    // For Texture Animation.
    public int[] m_Face_Anim_Name;
    public int[] m_Eye_Anim_Name;
    public int[] m_Mouth_Anim_Name;

    public int[] m_Face_Anim_Name_B;
    public int[] m_Eye_Anim_Name_B;
    public int[] m_Mouth_Anim_Name_B;

    public int[] m_Face_Hidden_Anim_Name;
    public int[] m_Eye_Hidden_Anim_Name;
    public int[] m_Mouth_Hidden_Anim_Name;

    public bool isLoadGameResultOn;

    public Color colorBlack = new Color(0.25f, 0.25f, 0.25f, 1);
    public Color colorWhite = new Color(255 / 255f, 255 / 255f, 255 / 255f, 1);

    // special event.
    public Camera NGUI_Camera;

    // 2048 Beat.
    [Header("2048 BEAT")] // for UNITY
    public AudioSource[] m_BeatSound;

    public TextMeshProUGUI m_GameSceneAlbumTitle;

    [Header("TUTORIAL")] // for UNITY
    public Transform TutorialRoot;

    [Header("ETC")] // for UNITY
    public bool isNotification;

    public bool isPause;
    public Transform m_IdleAnim_Transform;
    public VIDEO_STATE videoState;

    public GameObject m_StatsNewMark;

    public Dictionary<string, int> gameSettingDict;


    public bool TestPrevent = true;

    public bool continueTest;
    public bool balanceTest;

    [Header("SCORE_ANIMATION")] // for UNITY
    Vector3 ScoreAnimOriginPos;
    int scoreJumpAnimHash;
    int scoreZoomAnimHash;

    /// <summary>
    /// Score amounts written into the save file and added to m_Score again on load, by both
    /// LoadGameData and LoadGameStageData.
    /// </summary>
    public List<int> TempAddScore = new List<int>();

    /// <summary>
    /// Guard that keeps a second SyncCoinLabel from running while one is already polling.
    /// </summary>
    private bool isSyncCoin;

    private List<SFXStruct> sfxList = new List<SFXStruct>();
    /// <summary>
    /// Sounds picked by the state-array overload of Play_SFX and played by PlayCombineSFX, leader
    /// first; NONE means nothing is pending.
    /// </summary>
    private SFX leaderNum = global::SFX.NONE;
    private SFX secondNum = global::SFX.NONE;
    public bool isLeaderSFX;
    public bool isMultipleSFX;
    public bool isSecondLeaderSFX;

    /// <summary>
    /// Requests from the SFXPlayData overload of Play_SFX, drained once per frame by PlaySfxFlush;
    /// sfxQueueCount tracks the waiting items so the first request of a batch can start the flush.
    /// </summary>
    Queue<SFXPlayData> sfxQueue = new Queue<SFXPlayData>();
    int sfxQueueCount = 0;

    /// <summary>
    /// Fixed ids for the three reminders SendPushSoroutine schedules; StopPush cancels the same
    /// ids, so rescheduling replaces the old reminders rather than adding more.
    /// </summary>
    private int notificationID1 = 1;
    private int notificationID2 = 2;
    private int notificationID3 = 3;

    /// <summary>
    /// True while GameOverMoveScoreSequence runs; InvokeOpenResultStage waits for it to drop before
    /// it shows the stage result.
    /// </summary>
    bool moveBounsShow = false;

    /// <summary>
    /// Set by GameOverSequence, so any later call returns at once.
    /// </summary>
    bool isScoreAnim;

    /// <summary>
    /// Filled by Initialize with twelve limits, indexed like m_GetNumCell from value 2 to 4096.
    /// </summary>
    public int[] SuperCellLimit;

    public GameObject DummyPositon_Left;
    public GameObject DummyPositon_Right;
    public GameObject DummyPositon_Up;
    public GameObject DummyPositon_Down;

    /// <summary>
    /// Blocks PopupOpen while an open or close clip plays; PopupAnimationEnd clears it.
    /// </summary>
    public bool isPopupAnimating;
    /// <summary>
    /// Parent, object and local position saved by PopupOpen and PopupClose so that
    /// PopupAnimationEnd can put the popup back where it came from.
    /// </summary>
    Transform OriginParent;
    Transform AnimateObj;
    Vector3 PopupOriginPos;
    /// <summary>
    /// Chosen by PopupOpen; PopupClose reuses it, so a popup closes with the clip that matches the
    /// last open.
    /// </summary>
    int randPopupNum;

    /// <summary>
    /// Holds the last save data read from disk or built from a stage layout; DeleteSaveData sets it
    /// to null.
    /// </summary>
    GAMESCENE_DATA m_GameSceneData;
    public bool isContinueGame;

    /// <summary>
    /// Moves made this game; the stage bonus sequence subtracts it from the stage's move limit to
    /// find the moves left.
    /// </summary>
    public int m_dragCount;
    public bool m_isMoveOver;
    public bool m_isTimeBombOver;
    public bool m_isBoardFullOver;
    public bool cannotMove;
    public Dictionary<int, int> flagGroup;
    public Dictionary<int, int> flagGroupComplete;
    public bool isBlokingAction;
    public int stageLevel;

    /// <summary>
    /// Balance the coin labels last settled on; AddCoin tweens the labels from this value to the
    /// new balance.
    /// </summary>
    private int m_LastCoin;
    /// <summary>
    /// Time.time when the stage began; the failure paths in GameOverText subtract it from the
    /// current time to get the seconds played.
    /// </summary>
    public float stageStartTime;

    public void tempButton()
    {
        tempCreate = !tempCreate;
    }

    private void Awake()
    {
        // Registered before the calls below so they, and any other component, can reach this
        // object through Instance.
        _instance = this;

        MAX_STAGE = gamedata.MaxStage;

        // Resources.Load returns null when the asset is absent, and the .text read that follows
        // would then throw and stop the rest of Awake.
        TextAsset creationTableAsset = Resources.Load<TextAsset>("CreationLevelTable");
        m_BlockCreate_Manager.creationTable = JsonUtility.FromJson<CreationLevelTable>(creationTableAsset.text);

        Debug.Log("DataManager Awake");

        // Game settings come from the GameDataObject as a dictionary from string keys to ints.
        gameSettingDict = gamedata.GetDictionary();

        // Fresh twelve-slot arrays, one slot per value from 2 to 4096; Initialize later fills
        // m_GetNumCell from PlayerPrefs.
        isSuperCell = new bool[12];
        m_GetNumCell = new int[12];

        // Appends the first set of fourteen position corrections to each list; Initialize calls
        // this again and appends another set.
        CorrectionAdd();

        // Asks the ads manager for an interstitial during Awake, before Init runs.
        RequestInterstitial();
    }

    private void Start()
    {
        // Start runs after every Awake; copying the balance into both fields makes the first
        // AddCoin tween start from the stored balance.
        m_LastCoin = m_Coin = PlayerData.instance.Coin;
    }

    /// <summary>
    /// Order matters here: Initialize loads m_GetNumCell from PlayerPrefs before CheckSuperCells
    /// derives isSuperCell from it, and the scene-load coroutine and sound manager start only after
    /// that.
    /// </summary>
    public void Init()
    {
        // Caps rendering at 60 frames per second.
        Application.targetFrameRate = 60;

        Initialize();
        CheckSuperCells();

        // The isFirstPlay key defaults to 1 and is written as 0 on the first Init; nothing else in
        // this class reads it.
        int isFirst = PlayerPrefs.GetInt("isFirstPlay", 1);
        if (isFirst == 1)
        {
            PlayerPrefs.SetInt("isFirstPlay", 0);
        }

        // Started by name, so the string must match the coroutine method's name exactly.
        StartCoroutine("CheckSceneLoad");
        m_Sound_Manager.Init();
    }

    private IEnumerator CheckSceneLoad()
    {
        // Shows the banner, waits one second, stops the native activity indicator and then asks
        // for the banner once more.
        ShowBannerView();
        yield return new WaitForSeconds(1.0f);

        Handheld.StopActivityIndicator();
        ShowBannerView();
    }

    private void ShowBannerView()
    {
        Ads_Manager.Instance().ShowBannerView();
    }

    private void RequestBannerView()
    {
        Ads_Manager.Instance().RequestBanner();
    }

    private void RequestInterstitial()
    {
        Ads_Manager.Instance().RequestInterstitial();
    }

    /// <summary>
    /// Zeroes the stored high score and the twelve per-value counters in PlayerPrefs only;
    /// m_GetNumCell and isSuperCell keep their in-memory values until the next Initialize reads the
    /// keys.
    /// </summary>
    private void ResetData()
    {
        PlayerPrefs.SetInt("HighScore", 0);
        PlayerPrefs.SetInt("GetNum_Cell_2", 0);
        PlayerPrefs.SetInt("GetNum_Cell_4", 0);
        PlayerPrefs.SetInt("GetNum_Cell_8", 0);
        PlayerPrefs.SetInt("GetNum_Cell_16", 0);
        PlayerPrefs.SetInt("GetNum_Cell_32", 0);
        PlayerPrefs.SetInt("GetNum_Cell_64", 0);
        PlayerPrefs.SetInt("GetNum_Cell_128", 0);
        PlayerPrefs.SetInt("GetNum_Cell_256", 0);
        PlayerPrefs.SetInt("GetNum_Cell_512", 0);
        PlayerPrefs.SetInt("GetNum_Cell_1024", 0);
        PlayerPrefs.SetInt("GetNum_Cell_2048", 0);
        PlayerPrefs.SetInt("GetNum_Cell_4096", 0);
    }

    public void Initialize()
    {
        // Brings the scene to its starting state for the current mode: it picks a resumed or new
        // game, then reloads counters, sound settings, animation hashes, corrections and
        // reminders, in that order.
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);

        Ads_Manager.Instance();

        int totalPlayCount = PlayerPrefs.GetInt("TotalPlayTime", 0);
        // Raised on each Initialize, so the stored total grows by one per call, for new and
        // resumed games alike.
        PlayerPrefs.SetInt("TotalPlayTime", ++totalPlayCount);

        if (MainSceneScript.mode == GameMode.Classic)
        {
            // LoadDataCheck deserializes the save file once to test it; only a file that opens and
            // deserializes leads to LoadGameData, which reads it again and copies its fields into
            // this object.
            if (LoadDataCheck() == true)
            {
                LoadGameData();
                isContinueGame = true;
            }
            else
            {
                isContinueGame = false;
            }

            m_TopInfo_Classic.gameObject.SetActive(true);
            m_TopInfo_Stage.gameObject.SetActive(false);

            // The classic tutorial check, and with it the ClassicPlayTime counter, runs only for
            // new games, never for resumed ones.
            if (!isContinueGame)
            {
                CheckTutorialClassic();
            }
        }
        else if (MainSceneScript.mode == GameMode.Stage)
        {
            // Stage mode always builds its board from the layout in m_StageData; the mission
            // popup's close event is wired to CheckTutorial, so any tutorial appears only after
            // that popup is closed.
            LoadGameStageData();
            m_Button_Manager.m_MissionStage_Obj.GetComponent<MissionStagePopup>().onCloseEvent = CheckTutorial;
            m_Button_Manager.m_MissionStage_Obj.SetActive(true);
        }

        // Twelve limits indexed like m_GetNumCell, falling from 600 for value 2 to 4 for value
        // 4096.
        SuperCellLimit = new int[] {600,500,400,200,100,50,30,20,16,12,8,4,};

        // Reset before Start, so elapsed time counts from this Initialize and not from an earlier
        // game.
        timer.Reset();
        timer.Start();

        // Board counts start at zero and are built up again by BeatSoundAdd.
        Cell_Count = new int[12];
        state = MENU_STATE.NONE;

        lastHighScore = PlayerPrefs.GetInt("HighScore", 0);
        // Index i holds the count for value 2^(i+1): index 0 is 2 and index 11 is 4096, each read
        // with a default of 0.
        m_GetNumCell[0] = PlayerPrefs.GetInt("GetNum_Cell_2", 0);
        m_GetNumCell[1] = PlayerPrefs.GetInt("GetNum_Cell_4", 0);
        m_GetNumCell[2] = PlayerPrefs.GetInt("GetNum_Cell_8", 0);
        m_GetNumCell[3] = PlayerPrefs.GetInt("GetNum_Cell_16", 0);
        m_GetNumCell[4] = PlayerPrefs.GetInt("GetNum_Cell_32", 0);
        m_GetNumCell[5] = PlayerPrefs.GetInt("GetNum_Cell_64", 0);
        m_GetNumCell[6] = PlayerPrefs.GetInt("GetNum_Cell_128", 0);
        m_GetNumCell[7] = PlayerPrefs.GetInt("GetNum_Cell_256", 0);
        m_GetNumCell[8] = PlayerPrefs.GetInt("GetNum_Cell_512", 0);
        m_GetNumCell[9] = PlayerPrefs.GetInt("GetNum_Cell_1024", 0);
        m_GetNumCell[10] = PlayerPrefs.GetInt("GetNum_Cell_2048", 0);
        m_GetNumCell[11] = PlayerPrefs.GetInt("GetNum_Cell_4096", 0);

        // 최고기록 갱신.
        if (MainSceneScript.mode == GameMode.Classic)
        {
            m_TopInfo_Classic.highScore.text = string.Empty + PlayerPrefs.GetInt("HighScore", 0);
        }

        isExistHighNum256 = false;
        isExistHighNum1024 = false;
        isGameOver = false;

        // Labels are set directly without a tween; m_LastCoin is matched so a later AddCoin
        // animates from this value.
        m_LastCoin = m_Coin = PlayerData.instance.Coin;
        m_Label_MainCoin.text = m_Coin.ToString();
        m_Label_DailyMissionCoin.text = m_Coin.ToString();
        m_Label_ItemStoreCoin.text = m_Coin.ToString();

        // Stored as 1 for on; any other stored value, or no key at all, reads as off.
        isNightMode = PlayerPrefs.GetInt("NIGHT_STATE", 0) == 1 ? true : false;
        m_Button_Manager.SetNightMode(true);

        // 사운드 온/오프.
        isBGMOn = PlayerPrefs.GetInt("BGM_STATE", 1) == 1 ? true : false;
        // Both sound switches default to on when no key is stored; the volumes below are then set
        // to full or to zero instead of stopping the sources.
        isSFXOn = PlayerPrefs.GetInt("SFX_STATE", 1) == 1 ? true : false;

        if (isBGMOn == true)
        {
            AudioBGM.volume = 1f;
        }
        else
        {
            AudioBGM.volume = 0f;
        }

        if (isSFXOn == true)
        {
            Audio.volume = 1f;
        }
        else
        {
            Audio.volume = 0f;
        }

        // Applies the BGM switch to the beat sources as well as the main BGM source.
        SetBeatSound();

        m_currentHighestNum = 0;

        // For Texture Animation.
        m_Face_Anim_Name = new int[14];
        // Nine arrays of fourteen hashes, one slot per returnBlockNum index.
        m_Eye_Anim_Name = new int[14];
        m_Mouth_Anim_Name = new int[14];

        m_Face_Anim_Name_B = new int[14];
        m_Eye_Anim_Name_B = new int[14];
        m_Mouth_Anim_Name_B = new int[14];

        m_Face_Hidden_Anim_Name = new int[14];
        m_Eye_Hidden_Anim_Name = new int[14];
        m_Mouth_Hidden_Anim_Name = new int[14];

        // For i = 3 the names are Face_16, Face_16_B and Face_Hidden_16, and likewise for Eye and
        // Mouth; hashing them once here lets playback pass ints instead of strings.
        for (int i = 0; i < 14; i++)
        {
            string face = "Face_" + returnBlockNum(i);
            string eye = "Eye_" + returnBlockNum(i);
            string mouth = "Mouth_" + returnBlockNum(i);

            string face_hidden = "Face_Hidden_" + returnBlockNum(i);
            string eye_hidden = "Eye_Hidden_" + returnBlockNum(i);
            string mouth_hidden = "Mouth_Hidden_" + returnBlockNum(i);

            m_Face_Anim_Name[i] = Animator.StringToHash(face);
            m_Eye_Anim_Name[i] = Animator.StringToHash(eye);
            m_Mouth_Anim_Name[i] = Animator.StringToHash(mouth);

            m_Face_Hidden_Anim_Name[i] = Animator.StringToHash(face_hidden);
            m_Eye_Hidden_Anim_Name[i] = Animator.StringToHash(eye_hidden);
            m_Mouth_Hidden_Anim_Name[i] = Animator.StringToHash(mouth_hidden);

            string face2 = "Face_" + returnBlockNum(i) + "_B";
            string eye2 = "Eye_" + returnBlockNum(i) + "_B";
            string mouth2 = "Mouth_" + returnBlockNum(i) + "_B";

            m_Face_Anim_Name_B[i] = Animator.StringToHash(face2);
            m_Eye_Anim_Name_B[i] = Animator.StringToHash(eye2);
            m_Mouth_Anim_Name_B[i] = Animator.StringToHash(mouth2);
        }

        // The stored int is cast straight to SOUND_SET, giving 0 when no key exists.
        m_Current_Sound_Set = (SOUND_SET) PlayerPrefs.GetInt("SELECTED_BEAT", 0);

        // Second call, after the one in Awake, appending another fourteen entries to each
        // correction list.
        CorrectionAdd();

        // Calculate today notification value.
        isNotification = PlayerPrefs.GetInt("isNotification", 1) == 1 ? true : false;
        // Reminders are rescheduled on every Initialize; SendPushSoroutine returns at once when
        // isNotification is false.
        SendPush();

        // Hashes for the two score label clips, played by AddScore.
        scoreJumpAnimHash = Animator.StringToHash("ScoreAddJumpingAnimation");
        scoreZoomAnimHash = Animator.StringToHash("ScoreAddZoomAnimation");

        // Reads the ExistFirstGetCell key, defaulting to 0.
        FirstCheckStats();
    }

    public void SetBeatSound()
    {
        // Sets every visited child's AudioSource to full or zero volume from isBGMOn. The loop
        // stops at childCount - 1, so the last child under SoundManagerParent keeps its volume;
        // each visited child needs an AudioSource, since GetComponent returns null otherwise and
        // the volume write throws.
        for (int i = 0; i < SoundManagerParent.childCount - 1; i++)
        {
            AudioSource temp = SoundManagerParent.GetChild(i).GetComponent<AudioSource>();

            if (isBGMOn == true)
            {
                temp.volume = 1f;
            }
            else
            {
                temp.volume = 0f;
            }
        }
    }

    public void SetMainBGMVolume()
    {
        // During a game the beat sources carry the music; outside one, a selectedBgm of -1 routes
        // the switch to the sound manager's main BGM source, and any other value routes it to the
        // beat sources.
        if (MainSceneScript.isGameStarted)
        {
            SetBeatSound();
            return;
        }

        if (PlayerData.instance.selectedBgm == -1)
        {
            Data_Manager.Instance.m_Sound_Manager.m_MainBGM.volume = isBGMOn == true ? 1 : 0;
        }
        else
        {
            SetBeatSound();
        }
    }

    public void BeatSoundAdd(int blockNum)
    {
        // The value goes through returnArrayNum, so a value outside 2 to 4096 is counted at index
        // 0 with the 2s.
        Cell_Count[returnArrayNum(blockNum)]++;
    }

    public void BeatSoundRemove(int blockNum)
    {
        // Decrements the matching count and clamps it at zero, so removing more blocks than were
        // added leaves 0 rather than a negative count.
        Cell_Count[returnArrayNum(blockNum)]--;
        if (Cell_Count[returnArrayNum(blockNum)] < 0)
            Cell_Count[returnArrayNum(blockNum)] = 0;
    }

    int returnArrayNum(int blockNum)
    {
        // Maps each power of two from 2 to 4096 to 0 through 11; every other input, 0 included,
        // also yields 0, the same as value 2.
        int index = 0;

        if (blockNum == 2)
            index = 0;
        else if (blockNum == 4)
            index = 1;
        else if (blockNum == 8)
            index = 2;
        else if (blockNum == 16)
            index = 3;
        else if (blockNum == 32)
            index = 4;
        else if (blockNum == 64)
            index = 5;
        else if (blockNum == 128)
            index = 6;
        else if (blockNum == 256)
            index = 7;
        else if (blockNum == 512)
            index = 8;
        else if (blockNum == 1024)
            index = 9;
        else if (blockNum == 2048)
            index = 10;
        else if (blockNum == 4096)
            index = 11;

        return index;
    }

    public static Data_Manager Instance
    {
        // Static access to the component registered in Awake.
        get { return _instance; }
    }

    public void AddScore(int score)
    {
        // A zero gain returns before any label or animation changes.
        if (score == 0)
            return;

        int oldScore = m_Score;
        // The stored total changes at once and mission 0 is told the new total; the labels catch
        // up over the tween below.
        m_Score += score;
        m_Mission_Manager.ReportMission(0, m_Score);

        if (MainSceneScript.mode == GameMode.Classic)
        {
            // m_Score - score is the total before this call, so the zoom label starts at the old
            // value. Example: at 300 with score 50 it shows 300, and the tween then moves it
            // toward 350.
            m_TopInfo_Classic.m_ScoreAddZoomLabel.text = string.Empty + (m_Score - score);
            m_TopInfo_Classic.m_ScoreAddZoomAnim.enabled = true;

            m_TopInfo_Classic.m_ScoreAddZoomAnim.Rebind();
            m_TopInfo_Classic.m_ScoreAddZoomAnim.Play(scoreZoomAnimHash);
        }

        // Tweens from the old to the new total over 0.5 s with ease-in-out, updating labels each
        // step; overlapping calls start more tweens from the then-current totals while older ones
        // still run.
        LeanTween.value(oldScore, m_Score, 0.5f).setEase(LeanTweenType.easeInOutQuad).setOnUpdate(
            (float v) =>
            {
                // Stage mode sends the tweened value to the mission score and the gauge; classic
                // mode writes it to the zoom label.
                if (MainSceneScript.mode == GameMode.Stage)
                {
                    m_TopInfo_Stage.stageMissionInfo.UpdateScore((int) v);
                    m_TopInfo_Stage.SetScoreGuage(v);
                }
                else
                {
                    m_TopInfo_Classic.m_ScoreAddZoomLabel.text = ((int) v) + string.Empty;
                }
            });

        // Both modes show "+ score", such as "+ 50", and Rebind restarts the jump clip from its
        // first frame before it plays again.
        if (MainSceneScript.mode == GameMode.Classic)
        {
            m_TopInfo_Classic.m_ScoreAddAnimation.gameObject.SetActive(true);
            m_TopInfo_Classic.m_ScoreAddAnimation.text = "+ " + score;

            m_TopInfo_Classic.m_ScoreAddJumpingAnim.Rebind();
            m_TopInfo_Classic.m_ScoreAddJumpingAnim.Play(scoreJumpAnimHash);
        }
        else
        {
            m_TopInfo_Stage.m_ScoreAddAnimation.gameObject.SetActive(true);
            m_TopInfo_Stage.m_ScoreAddAnimation.text = "+ " + score;

            m_TopInfo_Stage.m_ScoreAddJumpingAnim.Rebind();
            m_TopInfo_Stage.m_ScoreAddJumpingAnim.Play(scoreJumpAnimHash);
        }
    }

    /// <summary>
    /// Counts the stage score label up by one every 0.01 s from the total before score was added,
    /// so a gain of 200 takes at least two seconds.
    /// </summary>
    private IEnumerator AddScoreAnimation(int score)
    {
        int originScore = m_Score - score;
        int currentScore = originScore;
        while (currentScore < m_Score)
        {
            currentScore++;
            m_TopInfo_Stage.stageMissionInfo.UpdateScore(currentScore);
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Subtracts without checking the balance, writes the result to PlayerData and sets all three
    /// labels at once; CheckCoin(coin) is the test for whether m_Coin covers a cost.
    /// </summary>
    public void UseCoin(int coin)
    {
        m_Coin -= coin;
        PlayerData.instance.Coin = m_Coin;
        m_Label_DailyMissionCoin.text = m_Coin.ToString();
        m_Label_MainCoin.text = m_Coin.ToString();
        m_Label_ItemStoreCoin.text = m_Coin.ToString();
        m_LastCoin = m_Coin;
    }

    public void AddCoin(int coin)
    {
        // The balance and PlayerData change at once; only the labels animate.
        m_Coin += coin;
        PlayerData.instance.Coin = m_Coin;

        // The label trigger fires only while its animator is active in the hierarchy.
        if (m_Label_MainCoinAnimator.gameObject.activeInHierarchy)
            m_Label_MainCoinAnimator.SetTrigger("action");

        // Tweens from m_LastCoin rather than the old m_Coin, so any amount added through
        // AddCoinData is animated too. Example: m_LastCoin 100, AddCoinData(50) makes m_Coin 150,
        // then AddCoin(20) tweens the labels from 100 to 170.
        LeanTween.value(m_LastCoin, m_Coin, 0.5f).setEase(LeanTweenType.easeInOutQuad).setOnUpdate(
            (float v) =>
            {
                m_Label_MainCoin.text = ((int) v).ToString();
                m_Label_ItemStoreCoin.text = m_Label_MainCoin.text;
                m_Label_DailyMissionCoin.text = m_Label_MainCoin.text;
            });

        // Updated right after the tween starts, so the next AddCoin begins from this call's end
        // value.
        m_LastCoin = m_Coin;
    }

    public void AddCoinData(int coin)
    {
        // Changes the balance and PlayerData but not the labels or m_LastCoin; the labels show the
        // new amount at the next AddCoin or UseCoin.
        m_Coin += coin;
        PlayerData.instance.Coin = m_Coin;
    }

    public bool CheckCoin(int coin)
    {
        // A cost equal to the balance passes: with 100 coins, CheckCoin(100) returns true and
        // CheckCoin(101) returns false.
        if (m_Coin >= coin)
            return true;

        return false;
    }

    IEnumerator SyncCoinLabel()
    {
        // Returns when a sync is already running, so only one copy polls the glow label.
        if (isSyncCoin)
            yield break;

        isSyncCoin = true;

        int count = 0;
        // The text sits on the glow object's child at box_gold/txt_num; that path must exist or
        // GetComponent is called on null.
        TextMeshProUGUI glowCoin =
            m_CoinGlow.transform.Find("box_gold/txt_num").GetComponent<TextMeshProUGUI>();
        // Rewrites the glow label every 0.1 s; on the 50th tick, about five seconds in, the glow
        // is hidden and the flag cleared, which also ends the loop since activeSelf turns false.
        while (m_CoinGlow.activeSelf)
        {
            count++;
            glowCoin.text = m_Coin + string.Empty;

            if (count >= 50)
            {
                m_CoinGlow.SetActive(false);
                isSyncCoin = false;
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    public void Play_SFX(SFX sfx, bool[] state = null)
    {
        // Nothing plays, and nothing is scheduled, while sound effects are off.
        if (!isSFXOn)
            return;

        // With a state array, state[0] makes this sound the leader and state[2] makes it the
        // second; the array needs at least three elements. Without one, the clip plays at once
        // from the SFX array at the enum's int value.
        if (state != null)
        {
            Audio.volume = 1.0f;

            if (state[0])
                leaderNum = sfx;
            if (state[2])
                secondNum = sfx;

            // Every call schedules its own PlayCombineSFX. The first one to run plays the pending
            // sound and clears both slots, so later ones in the same 0.05 s window play nothing
            // unless a newer call filled a slot. Example: leader A then second B inside the window
            // gives one play of A.
            Invoke("PlayCombineSFX", 0.05f);
        }
        else
        {
            Audio.PlayOneShot(SFX[(int) sfx]);
        }
    }

    // Update프레임 미만 Sound 재생시 짧게 울림
    void PlayCombineSFX()
    {
        // The leader wins; the second sound plays only when no leader is pending, and both slots
        // and the three public flags are then cleared.
        if (leaderNum != global::SFX.NONE)
        {
            Audio.PlayOneShot(SFX[(int) leaderNum]);
        }
        else if (secondNum != global::SFX.NONE)
        {
            Audio.PlayOneShot(SFX[(int) secondNum]);
        }

        leaderNum = global::SFX.NONE;
        secondNum = global::SFX.NONE;

        isLeaderSFX = false;
        isMultipleSFX = false;
        isSecondLeaderSFX = false;
    }


    public void Play_SFX(SFXPlayData data)
    {
        // The counter rises before the enqueue; only the request that brings it to 1 starts a
        // flush, so later requests in the same frame join that batch.
        sfxQueueCount++;
        sfxQueue.Enqueue(data);

        if (sfxQueueCount == 1)
        {
            StartCoroutine(PlaySfxFlush());
        }
    }

    IEnumerator PlaySfxFlush()
    {
        // Waits for the end of the frame so every request made in this frame is in the queue
        // before anything plays.
        yield return new WaitForEndOfFrame();

        // Counts plays per SFX enum value in this batch; the array has 46 slots, so enum values
        // must stay below 46 or the index throws.
        int[] checker = new int[46];

        while (sfxQueueCount > 0)
        {
            SFXPlayData data = sfxQueue.Dequeue();
            if (data.sfx != global::SFX.NONE)
            {
                // A cannotDuplicate request plays only when nothing with the same sound has played
                // in this batch; other requests always play and raise the count. Example:
                // A(cannotDuplicate), A(cannotDuplicate), A(plain) plays the first and third.
                if (data.cannotDuplicate)
                {
                    if (checker[(int) data.sfx] == 0)
                    {
                        checker[(int) data.sfx]++;
                        // Goes through the plain overload with a null state, so the clip plays
                        // through PlayOneShot at once.
                        Play_SFX(data.sfx);
                    }
                }
                else
                {
                    checker[(int) data.sfx] += 1;
                    Play_SFX(data.sfx);
                }
            }

            // The counter drops only after the item is handled, so a request arriving while this
            // loop runs joins this batch instead of starting a second flush.
            sfxQueueCount--;
        }
    }


    public void ShowEndingPopup()
    {
        m_EndingPopUp.SetActive(true);

        string timeText = string.Empty;

        int hour = 0;
        int min = 0;
        int second = 0;
        // Random.Range with ints excludes the upper bound, so the last field is a value from 0 to
        // 99.
        int milisec = UnityEngine.Random.Range(0, 100);

        // Total seconds are the running timer plus seconds carried in from a loaded save.
        float currentSec = (Instance.timer.ElapsedMilliseconds * 0.001f) + Instance.m_CurrentSecond;

        hour = (int) (currentSec / 3600.0f);
        min = (int) (currentSec / 60.0f) % 60;

        // Example: 3725.4 s gives hour 1, min 62 % 60 = 2, and second 3725 - (3600 + 120) = 5.
        second = (int) currentSec -
                 ((int) ((hour * 3600.0f)) + (int) ((min * 60.0f)));

        // Anything from 25 hours up is shown as 24:59:59:99.
        if (hour >= 25)
        {
            hour = 24;
            min = 59;
            second = 59;
            milisec = 99;
        }

        // Each field is padded to two digits, as in 01:02:05:37.
        timeText = string.Format("{0:00}:{1:00}:{2:00}:{3:00}", hour, min, second, milisec);
    }

    public void ShowStorePopup()
    {
        // Opens only from NONE, ITEMSTORE or CONTINUE; any other state leaves both the state and
        // the popup unchanged.
        if (Instance.state != MENU_STATE.NONE &&
            Instance.state != MENU_STATE.ITEMSTORE &&
            Instance.state != MENU_STATE.CONTINUE)
        {
            return;
        }

        state = MENU_STATE.STORE;
        m_StorePopup.SetActive(true);
    }

    public void ShowItemStorePopup(int type)
    {
        // Opens only from NONE; the item type is passed to the popup after it is activated.
        if (Instance.state != MENU_STATE.NONE)
        {
            return;
        }

        state = MENU_STATE.ITEMSTORE;
        m_ItemStorePopup.SetActive(true);
        m_ItemStorePopup.GetComponent<ItemStorePopup>().SetItem(type);
    }

    public void GameOver()
    {
        // Repeat calls return at once, so the failure count and game-over flow run once per game.
        if (isGameOver == true)
            return;

        Debug.Log(" G A M E O V E R ");

        m_Touch_Manager.drag_Direction = DRAG_DIRECTION.NONE;
        isGameOver = true;

        if (MainSceneScript.mode == GameMode.Stage)
        {
            // Stage failure is counted and saved at once, before the player chooses whether to
            // continue.
            var score = PlayerData.instance.GetScore(MainSceneScript.stageNum);
            score.failCount++;
            PlayerData.instance.Save();
        }

        // Started by name, so the string must match the coroutine method.
        StartCoroutine("GameOverText");
    }

    IEnumerator GameOverText()
    {
        // Plays the game-over sound and waits half a second before choosing what comes next.
        Instance.Play_SFX(global::SFX.GAMEOVER);

        yield return new WaitForSeconds(0.5f);

        // Moves the state to CONTINUE only from NONE; ShowStorePopup stays allowed from CONTINUE,
        // while ShowItemStorePopup is refused.
        if (state == MENU_STATE.NONE)
        {
            state = MENU_STATE.CONTINUE;
        }

        // On a full stage board, the count of plain blocks decides: a plain block is Normal with
        // all three attribute types set to None.
        if (m_BlockCreate_Manager.isStageCellFull == true)
        {
            // !! stage fail continue 이벤트 처리 !!

            var normalBlockCount = 0;
            for (int i = 0, cnt = m_BlockCreate_Manager.m_Panel_List.Count; i < cnt; i++)
            {
                if (m_BlockCreate_Manager.m_Panel_List[i].cellType == BlockType.Normal &&
                    m_BlockCreate_Manager.m_Panel_List[i].attrType1 == CellType1.None &&
                    m_BlockCreate_Manager.m_Panel_List[i].attrType2 == CellType2.None &&
                    m_BlockCreate_Manager.m_Panel_List[i].attrType3 == CellType3.None)
                {
                    normalBlockCount++;
                }
            }

            // Fewer than two plain blocks ends the game, and two or more opens the continue
            // window: one plain block goes to the result, two offer a continue.
            if (normalBlockCount < 2)
            {
                // Classic mode runs the board score animation and the result window; stage mode
                // records play time and shows the failure panel.
                if (MainSceneScript.mode == GameMode.Classic)
                {
                    GameOverScoreAnim();
                    OpenResult();
                }
                else
                {
                    var score = PlayerData.instance.GetScore(MainSceneScript.stageNum);
                    // Seconds since stageStartTime, cut to whole seconds, are added to the stage
                    // total and saved before the two analytics events.
                    var clearTime = (long) (Time.time - Instance.stageStartTime);
                    score.totalPlayTime += clearTime;
                    PlayerData.instance.Save();
                    GA_Event_PlayTime(score.totalPlayTime);
                    GA_Event_Continue();
                    m_Button_Manager.m_StageFailed.SetActive(true);
                }
            }
            else
            {
                //Continue
                m_GameOver_Window.SetActive(true);
            }
        }
        else
        {
            // Otherwise the continues already used decide: 11 or more ends the game, and 0 to 10
            // opens the continue window.
            if (m_Continue_Count >= 11)
            {
                if (MainSceneScript.mode == GameMode.Classic)
                {
                    GameOverScoreAnim();
                    OpenResult();
                }
                else
                {
                    var score = PlayerData.instance.GetScore(MainSceneScript.stageNum);
                    var clearTime = (long) (Time.time - Instance.stageStartTime);
                    score.totalPlayTime += clearTime;
                    PlayerData.instance.Save();
                    GA_Event_PlayTime(score.totalPlayTime);
                    GA_Event_Continue();
                    m_Button_Manager.m_StageFailed.SetActive(true);
                }
            }
            else
            {
                //Continue
                m_GameOver_Window.SetActive(true);
            }
        }
    }

    public void OpenResult()
    {
        // Stage mode waits for effects and the move bonus before its window; classic mode removes
        // the save before its own.
        if (MainSceneScript.mode == GameMode.Stage)
        {
            StartCoroutine("InvokeOpenResultStage");
        }
        else
        {
            StartCoroutine("InvokeOpenResult");
        }
    }

    IEnumerator InvokeOpenResult()
    {
        // The game is over: an earlier save of it must not be resumed.
        DeleteSaveData();
        // Waits two seconds, then polls every 0.1 s until no object named GameOverAddNum(Clone)
        // remains, so the window opens only after those objects are gone.
        yield return new WaitForSeconds(2.0f);

        while (GameObject.Find("GameOverAddNum(Clone)"))
        {
            yield return new WaitForSeconds(0.1f);
        }

        // The best takes the final score, with the end-of-game payout.
        PlayerPrefs.SetInt("HighScore", Mathf.Max(m_Score, PlayerPrefs.GetInt("HighScore", 0)));
        // Shown after the high score key is written, so the window can read the updated best.
        m_Result_Window.SetActive(true);
    }

    IEnumerator InvokeOpenResultStage()
    {
        // Waits for running effects to end, then for the move bonus to finish, then for effects
        // again, since the bonus starts new effects of its own.
        yield return new WaitUntil(() => m_BlockCreate_Manager.workingEffectCount <= 0);

        while (moveBounsShow)
        {
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitUntil(() => m_BlockCreate_Manager.workingEffectCount <= 0);

        Debug.Log("@@SCore " + Instance.m_Score);
        // A last 0.3 s pause before the stage result window opens.
        yield return new WaitForSeconds(0.3f);
        m_ResultStage_Window.SetActive(true);
    }

    public void GameOverMoveScoreAnim()
    {
        // Started by name, so the string must match the coroutine method.
        StartCoroutine("GameOverMoveScoreSequence");
    }

    IEnumerator GameOverMoveScoreSequence()
    {
        // Raised first so InvokeOpenResultStage holds back the result window until this sequence
        // lowers it again.
        moveBounsShow = true;

        var dataManager = Instance;

        // Spawns the bonus-time banner under the parse parent and plays the bonus sound, then
        // pauses 1.3 s before the moves are spent.
        Instantiate(m_BlockCreate_Manager.m_Prasing_BonusTime, m_BlockCreate_Manager.m_Prasing_Parent.transform);
        Instance.Play_SFX(global::SFX.BONUSTIME);

        yield return new WaitForSeconds(1.3f);

        var moveCountPosition = dataManager.m_TopInfo_Stage.stageMissionInfo.moveCnt.transform.position;
        moveCountPosition.z = 0f;
        // Moves left are the limit for stageLevel minus moves made: a limit of 20 with 14 made
        // gives six bonus rounds, and zero or fewer skips the loop.
        int moveCount = dataManager.m_StageData.moveLimitArray[Instance.stageLevel] - dataManager.m_dragCount;

        List<Panel_Script> bonusPanel = new List<Panel_Script>();

        if (moveCount > 0)
        {
            for (var i = 0; i < moveCount; i++)
            {
                // The move label counts down one per round; for six moves it shows 5, 4, 3, 2, 1
                // and 0.
                dataManager.m_TopInfo_Stage.stageMissionInfo.UpdateMove(moveCount - (i + 1));

                foreach (var panel in dataManager.m_BlockCreate_Manager.m_Panel_List)
                {
                    // Candidates are Normal blocks below 1024, rebuilt every round so a block that
                    // has reached 1024 drops out.
                    if (panel.cellType == BlockType.Normal && panel.m_BlockNum < 1024)
                    {
                        bonusPanel.Add(panel);
                    }
                }

                if (bonusPanel.Count > 0)
                {
                    // With no candidates the round still counts down the label but sends no light.
                    var index = UnityEngine.Random.Range(0, bonusPanel.Count);
                    var _panel = bonusPanel[index];

                    _panel.bonusEffect = true;

                    // The panel position goes from the game camera's world to the screen and then
                    // to the UI camera's world, so the light flies in UI space from the move
                    // counter to the block.
                    Vector3 temp = MainSceneScript.Instance.camGame.WorldToScreenPoint(_panel.thisTransform.position);
                    Vector3 tempDestination = MainSceneScript.Instance.camUI.ScreenToWorldPoint(temp);
                    tempDestination.z = 0f;

                    m_Particle_Manager.MoveToLight(_panel.gameObject, moveCountPosition, tempDestination, 0.5f,
                        go =>
                        {
                            var panelScript = go.GetComponent<Panel_Script>();

                            // Checked again on arrival, since the block may have changed during
                            // the 0.5 s flight; a block at 1024 or above gets the effect, sound
                            // and score but no upgrade.
                            if (panelScript.m_BlockNum < 1024)
                            {
                                // The block leaves the beat count at its old value before
                                // UpgradeBlock changes it.
                                BeatSoundRemove(panelScript.m_BlockNum);

                                panelScript.UpgradeBlock(false);
                            }

                            // effect
                            dataManager.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.BONUSBG,
                                panelScript.thisTransform.position,
                                Quaternion.identity, BlockCreate_Manager.m_EffectRoot, true);

                            _panel.bonusEffect = false;

                            dataManager.Play_SFX(global::SFX.COIN_SOUND);
                            // Each arriving light adds 100 points through AddScore, with its own
                            // score animation.
                            dataManager.AddScore(100);
                        });
                }

                bonusPanel.Clear();

                // When the score is still under the stage's clear score it is raised to exactly
                // that value: at 800 with clearScore 1000, AddScore(200) runs, followed by an
                // extra 0.5 s pause.
                if (m_StageData.clearScore > dataManager.m_Score)
                {
                    dataManager.AddScore(m_StageData.clearScore - dataManager.m_Score);
                    yield return new WaitForSeconds(0.5f);
                }

                yield return new WaitForSeconds(0.1f);
            }
        }

        yield return new WaitForSeconds(1.0f);
        // Waits for GameOverSequence before clearing moveBounsShow, which then lets
        // InvokeOpenResultStage continue.
        yield return StartCoroutine("GameOverSequence");
        yield return new WaitForSeconds(0.3f);

        moveBounsShow = false;
    }

    public void GameOverScoreAnim()
    {
        // Started by name, so the string must match the coroutine method.
        StartCoroutine("GameOverSequence");
    }

    IEnumerator GameOverSequence()
    {
        // Runs once per scene; a later call returns at once because isScoreAnim stays set.
        if (isScoreAnim)
            yield break;

        // Classic boards are 4 by 4; stage mode takes its size from the stage data filled by
        // LoadStageData.
        var mapSizeX = 4;
        var mapSizeY = 4;
        if (MainSceneScript.mode == GameMode.Stage)
        {
            mapSizeX = Instance.m_StageData.mapSizeX;
            mapSizeY = Instance.m_StageData.mapSizeY;
        }

        isScoreAnim = true;

        List<Panel_Script> tempList = new List<Panel_Script>();
        for (int y = 0; y < mapSizeX; ++y)
        {
            for (int x = 0; x < mapSizeY; x++)
            {
                // Empty cells are skipped, so only existing panels join the list.
                if (m_BlockCreate_Manager.m_Panel_Array[y, x] != null)
                    tempList.Add(m_BlockCreate_Manager.m_Panel_Array[y, x]);
            }
        }

        // The i-- after each removal keeps i at 0, so the loop runs until the list is empty,
        // taking one random panel per step 0.05 s apart; 16 panels take about 0.8 s.
        for (int i = 0; i < tempList.Count; i++)
        {
            var randNum = UnityEngine.Random.Range(0, tempList.Count);
            tempList[randNum].AddGameOverScore();
            tempList.RemoveAt(randNum);
            i--;
            yield return new WaitForSeconds(0.05f);
        }
    }


    public bool CheckDailyReward()
    {
        // The stored value is a DateTime in ToBinary form; equality with DateTime.Today holds only
        // when it marks midnight of today, and then no reward is shown.
        var lastReward = System.DateTime.FromBinary(PlayerData.instance.lastDailyRewardDate);
        if (lastReward == System.DateTime.Today)
        {
            return false;
        }

        // Any gap other than exactly one day resets dailyRewardTime to 0; a reward taken yesterday
        // keeps the current value.
        if (lastReward.AddDays(1) != System.DateTime.Today)
        {
            PlayerData.instance.dailyRewardTime = 0;
        }

        // The state switches to DAILY_REWARD, which ShowStorePopup and ShowItemStorePopup both
        // refuse, before the window opens.
        state = MENU_STATE.DAILY_REWARD;
        m_DailyRewardWindow.SetActive(true);
        return true;
    }

    public string GetSpriteName(SPRITE_NAME spriteName)
    {
        // The four ON switches share one sprite and the four OFF switches another; a value not
        // listed yields an empty string.
        string name = string.Empty;

        switch (spriteName)
        {
            case SPRITE_NAME.MENU_BUTTON_BGM_ON:
            case SPRITE_NAME.MENU_BUTTON_SFX_ON:
            case SPRITE_NAME.MENU_BUTTON_NIGHTMODE_ON:
            case SPRITE_NAME.MENU_BUTTON_NOTIFICATION_ON:
                name = "option_btn_on";
                break;
            case SPRITE_NAME.MENU_BUTTON_BGM_OFF:
            case SPRITE_NAME.MENU_BUTTON_SFX_OFF:
            case SPRITE_NAME.MENU_BUTTON_NIGHTMODE_OFF:
            case SPRITE_NAME.MENU_BUTTON_NOTIFICATION_OFF:
                name = "option_btn_off";
                break;
            case SPRITE_NAME.MENU_BUTTON_CHECK_ON:
                name = "option_check_on";
                break;
            case SPRITE_NAME.MENU_BUTTON_CHECK_OFF:
                name = "option_check_off";
                break;
        }

        return name;
    }

    public void PlusCellGetNum(int cellNum)
    {
        // Counts are kept only in classic mode; stage play returns before any counter or flag
        // changes.
        if (MainSceneScript.mode != GameMode.Classic)
        {
            return;
        }

        // isFirstGet marks the first time this value is ever collected; firstCellNum stays 9999
        // for inputs outside 2 to 4096, which change no counter.
        bool isFirstGet = false;
        int firstCellNum = 9999;

        // Each branch raises the in-memory count for its value and writes it to PlayerPrefs under
        // the matching GetNum_Cell key at once.
        if (cellNum == 2)
        {
            if (m_GetNumCell[0] == 0)
            {
                isFirstGet = true;
                firstCellNum = 2;
            }

            m_GetNumCell[0]++;
            PlayerPrefs.SetInt("GetNum_Cell_2", m_GetNumCell[0]);
        }
        else if (cellNum == 4)
        {
            if (m_GetNumCell[1] == 0)
            {
                isFirstGet = true;
                firstCellNum = 4;
            }

            m_GetNumCell[1]++;
            PlayerPrefs.SetInt("GetNum_Cell_4", m_GetNumCell[1]);
        }
        else if (cellNum == 8)
        {
            if (m_GetNumCell[2] == 0)
            {
                isFirstGet = true;
                firstCellNum = 8;
            }

            m_GetNumCell[2]++;
            PlayerPrefs.SetInt("GetNum_Cell_8", m_GetNumCell[2]);
        }
        else if (cellNum == 16)
        {
            if (m_GetNumCell[3] == 0)
            {
                isFirstGet = true;
                firstCellNum = 16;
            }

            m_GetNumCell[3]++;
            PlayerPrefs.SetInt("GetNum_Cell_16", m_GetNumCell[3]);
        }
        else if (cellNum == 32)
        {
            if (m_GetNumCell[4] == 0)
            {
                isFirstGet = true;
                firstCellNum = 32;
            }

            m_GetNumCell[4]++;
            PlayerPrefs.SetInt("GetNum_Cell_32", m_GetNumCell[4]);
        }
        else if (cellNum == 64)
        {
            if (m_GetNumCell[5] == 0)
            {
                isFirstGet = true;
                firstCellNum = 64;
            }

            m_GetNumCell[5]++;
            PlayerPrefs.SetInt("GetNum_Cell_64", m_GetNumCell[5]);
        }
        else if (cellNum == 128)
        {
            if (m_GetNumCell[6] == 0)
            {
                isFirstGet = true;
                firstCellNum = 128;
            }

            m_GetNumCell[6]++;
            PlayerPrefs.SetInt("GetNum_Cell_128", m_GetNumCell[6]);
        }
        else if (cellNum == 256)
        {
            if (m_GetNumCell[7] == 0)
            {
                isFirstGet = true;
                firstCellNum = 256;
            }

            m_GetNumCell[7]++;
            PlayerPrefs.SetInt("GetNum_Cell_256", m_GetNumCell[7]);
        }
        else if (cellNum == 512)
        {
            if (m_GetNumCell[8] == 0)
            {
                isFirstGet = true;
                firstCellNum = 512;
            }

            m_GetNumCell[8]++;
            PlayerPrefs.SetInt("GetNum_Cell_512", m_GetNumCell[8]);
        }
        else if (cellNum == 1024)
        {
            if (m_GetNumCell[9] == 0)
            {
                isFirstGet = true;
                firstCellNum = 1024;
            }

            m_GetNumCell[9]++;
            PlayerPrefs.SetInt("GetNum_Cell_1024", m_GetNumCell[9]);
        }
        else if (cellNum == 2048)
        {
            if (m_GetNumCell[10] == 0)
            {
                isFirstGet = true;
                firstCellNum = 2048;
            }

            m_GetNumCell[10]++;
            PlayerPrefs.SetInt("GetNum_Cell_2048", m_GetNumCell[10]);
        }
        else if (cellNum == 4096)
        {
            if (m_GetNumCell[11] == 0)
            {
                isFirstGet = true;
                firstCellNum = 4096;
            }

            m_GetNumCell[11]++;
            PlayerPrefs.SetInt("GetNum_Cell_4096", m_GetNumCell[11]);
        }

        // Superblock 활성 확인
        CheckSuperCell();

        // The flag key is built from the value, as in FirstGetCell_64; it is written as 1 on the
        // first collection of that value and never cleared here.
        if (isFirstGet && firstCellNum != 9999)
        {
            string key = "FirstGetCell_" + cellNum;
            PlayerPrefs.SetInt(key, 1);
        }
    }

    public void CheckSuperCell()
    {
        // Only turns flags on: a flag already true stays true even if counts fall.
        // gamedata.hiddenCellTable needs at least twelve entries.
        for (int i = 0; i < 12; i++)
        {
            if (m_GetNumCell[i] >= gamedata.hiddenCellTable[i])
            {
                isSuperCell[i] = true;
            }
        }
    }

    void FirstCheckStats()
    {
        int check = PlayerPrefs.GetInt("ExistFirstGetCell", 0);
    }

    void CheckSuperCells()
    {
        // Rebuilds every flag from scratch, so a flag can also become false: a count of 450
        // against a table value of 500 gives false.
        isSuperCell = new bool[12];

        for (int i = 0; i < 12; i++)
        {
            isSuperCell[i] = m_GetNumCell[i] >= gamedata.hiddenCellTable[i] ? true : false;
        }
    }

    public void ShowLoadingIndicator()
    {
        // Shows the loading screen object directly, with no popup animation.
        m_LoadingScreen.SetActive(true);
    }

    [ContextMenu("HideLoadingIndicator")]
    public void HideLoadingIndicator()
    {
        // Closing goes through the PopupClose component on the loading screen object.
        m_LoadingScreen.GetComponent<PopupClose>().Close();
    }

    public void PopupOpen(GameObject obj)
    {
        // Ignored while a popup clip runs, so a second open cannot overwrite the saved parent and
        // position.
        if (isPopupAnimating)
            return;

        Play_SFX(global::SFX.MOVE_SOUND);
        isPopupAnimating = true;
        popup_state = POPUP_ANIM_STATE.OPEN;

        // The popup is moved under the animated holder so the clip moves the holder and the popup
        // with it; its parent and local position are saved for PopupAnimationEnd.
        OriginParent = obj.transform.parent;
        obj.transform.parent = m_PopupOpenObj.transform;

        AnimateObj = obj.transform;
        PopupOriginPos = obj.transform.localPosition;

        m_Popup_Open_Animator.enabled = true;
        // Random.Range with ints excludes the upper bound, so 0 to 3 picks one of four open clips.
        randPopupNum = UnityEngine.Random.Range(0, 4);

        if (randPopupNum == 0)
            m_Popup_Open_Animator.Play("PopupOpenAnim");
        else if (randPopupNum == 1)
            m_Popup_Open_Animator.Play("PopupOpenAnim2");
        else if (randPopupNum == 2)
            m_Popup_Open_Animator.Play("PopupOpenAnim3");
        else if (randPopupNum == 3)
            m_Popup_Open_Animator.Play("PopupOpenAnim4");
    }

    public void PopupClose(GameObject obj)
    {
        // Unlike PopupOpen, this proceeds even while another clip runs and saves no position;
        // PopupAnimationEnd restores the position recorded by the last PopupOpen.
        isPopupAnimating = true;
        popup_state = POPUP_ANIM_STATE.CLOSE;

        OriginParent = obj.transform.parent;
        obj.transform.parent = m_PopupCloseObj.transform;

        AnimateObj = obj.transform;

        m_Popup_Close_Animator.enabled = true;

        // Plays the close clip numbered like the last open clip, so the two match.
        if (randPopupNum == 0)
            m_Popup_Close_Animator.Play("PopupCloseAnim");
        else if (randPopupNum == 1)
            m_Popup_Close_Animator.Play("PopupCloseAnim2");
        else if (randPopupNum == 2)
            m_Popup_Close_Animator.Play("PopupCloseAnim3");
        else if (randPopupNum == 3)
            m_Popup_Close_Animator.Play("PopupCloseAnim4");
    }

    public void PopupAnimationEnd()
    {
        // Requires a prior PopupOpen or PopupClose, since AnimateObj and OriginParent are set only
        // there.
        AnimateObj.parent = OriginParent;

        // After a close the popup is hidden and returned to its saved local position; after an
        // open it stays visible under its original parent.
        if (popup_state == POPUP_ANIM_STATE.CLOSE)
        {
            AnimateObj.gameObject.SetActive(false);
            AnimateObj.transform.localPosition = PopupOriginPos;
        }

        // Both holders return to the origin so the next clip starts from zero.
        m_PopupOpenObj.transform.localPosition = new Vector3(0, 0, 0);
        m_PopupCloseObj.transform.localPosition = new Vector3(0, 0, 0);

        isPopupAnimating = false;
        m_Popup_Open_Animator.enabled = false;
        m_Popup_Close_Animator.enabled = false;

        popup_state = POPUP_ANIM_STATE.NONE;
    }

    int returnBlockNum(int index)
    {
        // Indices 0 to 11 give 2^(i+1), from 2 to 4096; 12 gives 10000 and 13 gives 10002, and any
        // other index gives 0.
        int temp = 0;

        switch (index)
        {
            case 0:
                temp = 2;
                break;
            case 1:
                temp = 4;
                break;
            case 2:
                temp = 8;
                break;
            case 3:
                temp = 16;
                break;
            case 4:
                temp = 32;
                break;
            case 5:
                temp = 64;
                break;
            case 6:
                temp = 128;
                break;
            case 7:
                temp = 256;
                break;
            case 8:
                temp = 512;
                break;
            case 9:
                temp = 1024;
                break;
            case 10:
                temp = 2048;
                break;
            case 11:
                temp = 4096;
                break;
            case 12:
                temp = 10000;
                break;
            case 13:
                temp = 10002;
                break;
        }

        return temp;
    }

    private void CorrectionAdd()
    {
        Pos_Corrention temp;

        // Fourteen entries are appended here, the same count as the indices returnBlockNum
        // handles; they differ only in offsets, number scale and number colour.
        temp = new Pos_Corrention();
        temp.FacePos = new Vector3(0.007f, 0.063f, 0.000f);
        temp.EyePos = new Vector3(0.008999933f, -0.004999973f, 0.000000000f);
        temp.MouthPos = new Vector3(0.001000058f, -0.109f, 0.000000000f);
        temp.BodyPos = new Vector3(-0.01f, -0.487f, 0.000f);
        temp.NumPos = new Vector3(0.000f, -0.741f, 0.000f);
        temp.NumSize= new Vector3(0.034f, 0.034f, 0.034f);
        // colorBlack is a dark grey of 0.25 per channel; in both lists the entries at positions 3,
        // 9 and 10 use colorWhite and the rest colorBlack.
        temp.color = colorBlack;
        m_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0.045f, 0.115f, 0.000f);
        temp.EyePos = new Vector3(0.000f, -0.062f, 0.000f);
        temp.MouthPos = new Vector3(0.009f, -0.342f, 0.000f);
        temp.BodyPos = new Vector3(0.017f, -0.441f, 0.000f);
        temp.NumPos = new Vector3(0.000f, -0.760f, 0.000f);
        temp.NumSize = new Vector3(0.034f, 0.034f, 0.034f);
        temp.color = colorBlack;
        m_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0.004f, 0.084f, 0.000f);
        temp.EyePos = new Vector3(0.000f, -0.208f, 0.000f);
        temp.MouthPos = new Vector3(-0.014f, -0.475f, 0.000f);
        temp.BodyPos = new Vector3(-0.015f, -0.487f, 0.000f);
        temp.NumPos = new Vector3(0.034f, -0.829f, 0.000f);
        temp.NumSize = new Vector3(0.030f, 0.030f, 0.030f);
        temp.color = colorBlack;
        m_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0.031f, 0.022f, 0.000f);
        temp.EyePos = new Vector3(0.008f, -0.04f, 0.000f);
        temp.MouthPos = new Vector3(0.009f, -0.417f, 0.000f);
        temp.BodyPos = new Vector3(-0.005f, -0.537f, 0.000f);
        temp.NumPos = new Vector3(0.000f, -0.818f, 0.000f);
        temp.NumSize = new Vector3(0.024f, 0.024f, 0.024f);
        temp.color = colorWhite;
        m_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0.045f, 0.216f, 0.000f);
        temp.EyePos = new Vector3(-0.046f, -0.143f, 0.000f);
        temp.MouthPos = new Vector3(-0.036f, -0.324f, 0.000f);
        temp.BodyPos = new Vector3(-0.003f, -0.435f, 0.000f);
        temp.NumPos = new Vector3(0.013f, -0.807f, 0.000f);
        temp.NumSize = new Vector3(0.030f, 0.030f, 0.030f);
        temp.color = colorBlack;
        m_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0.029f, 0.071f, 0.000f);
        temp.EyePos = new Vector3(-0.024f, -0.19f, 0.000f);
        temp.MouthPos = new Vector3(-0.025f, -0.349f, 0.000f);
        temp.BodyPos = new Vector3(-0.006f, -0.540f, 0.000f);
        temp.NumPos = new Vector3(0.000f, -0.78f, 0.000f);
        temp.NumSize = new Vector3(0.030f, 0.030f, 0.030f);
        temp.color = colorBlack;
        m_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0.019f, 0.166f, 0.000f);
        temp.EyePos = new Vector3(0.015f, -0.13f, 0.000f);
        temp.MouthPos = new Vector3(0.004f, -0.396f, 0.000f);
        temp.BodyPos = new Vector3(0.015f, -0.432f, 0.000f);
        temp.NumPos = new Vector3(0.017f, -0.773f, 0.000f);
        temp.NumSize = new Vector3(0.024f, 0.024f, 0.024f);
        temp.color = colorBlack;
        m_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0.027f, (0.154f), 0.000f);
        temp.EyePos = new Vector3(-0.012f, -0.149f, 0.000f);
        temp.MouthPos = new Vector3(-0.007f, -0.441f, 0.000f);
        temp.BodyPos = ( new Vector3(0.041f, -0.493f));
        temp.NumPos = new Vector3(0.026f, -0.789f, 0.000f);
        temp.NumSize = new Vector3(0.026f, 0.026f, 0.026f);
        temp.color = colorBlack;
        m_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0.015f, -0.011f, 0.000f);
        temp.EyePos = new Vector3(0.006f, 0.112f, 0.000f);
        temp.MouthPos = new Vector3(0.002f, -0.24f, 0.000f);
        temp.BodyPos = new Vector3(0.010f, -0.532f, 0.000f);
        temp.NumPos = new Vector3(0.000f, -0.830f, 0.000f);
        temp.NumSize = new Vector3(0.021f, 0.021f, 0.021f);
        temp.color = colorBlack;
        m_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0.021f, 0.104f, 0.000f);
        temp.EyePos = new Vector3(0.006f, -0.09f, 0.000f);
        temp.MouthPos = new Vector3(0.002f, -0.293f, 0.000f);
        temp.BodyPos = new Vector3(0.012f, -0.569f, 0.000f);
        temp.NumPos = new Vector3(0.000f, -0.761f, 0.000f);
        temp.NumSize = new Vector3(0.019f, 0.019f, 0.019f);
        temp.color = colorWhite;
        m_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0.021f, 0.064f, 0.000f);
        temp.EyePos = new Vector3(0.006f, -0.005f, 0.000f);
        temp.MouthPos = new Vector3(-0.018f, -0.373f, 0.000f);
        temp.BodyPos = new Vector3(0.026f, -0.55f, 0.000f);
        temp.NumPos = new Vector3(0.000f, -0.761f, 0.000f);
        temp.NumSize = new Vector3(0.019f, 0.019f, 0.019f);
        temp.color = colorWhite;
        m_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0.037f, 0.084f, 0.000f);
        temp.EyePos = new Vector3(0.039f, -0.25f, 0.000f);
        temp.MouthPos = new Vector3(-0.018f, -0.373f, 0.000f);
        temp.BodyPos = new Vector3(0.013f, -0.558f, 0.000f);
        temp.NumPos = new Vector3(0.032f, -0.828f, 0.000f);
        temp.NumSize = new Vector3(0.019f, 0.019f, 0.019f);
        temp.color = colorBlack;
        m_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0.007f, 0.063f, 0.000f);
        temp.EyePos = new Vector3(0.008999933f, -0.004999973f, 0.000000000f);
        temp.MouthPos = new Vector3(0.001000058f, -0.109f, 0.000000000f);
        temp.BodyPos = new Vector3(0.000f, -0.664f, 0.000f);
        temp.NumPos = new Vector3(0.000f, -0.741f, 0.000f);
        temp.NumSize = new Vector3(0.034f, 0.034f, 0.034f);
        temp.color = colorBlack;
        m_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0.007f, 0.063f, 0.000f);
        temp.EyePos = new Vector3(0.008999933f, -0.004999973f, 0.000000000f);
        temp.MouthPos = new Vector3(0.001000058f, -0.109f, 0.000000000f);
        temp.BodyPos = new Vector3(0.00f, -0.487f, 0.000f);
        temp.NumPos = new Vector3(0.000f, -0.741f, 0.000f);
        temp.NumSize = new Vector3(0.034f, 0.034f, 0.034f);
        temp.color = colorBlack;
        m_Emotion_Corrention_List.Add(temp);

        ////////////////////////////////NGUI 보정치////////////////////////////////////////////<<

        temp = new Pos_Corrention();
        // The second list starts from a fresh value; its offsets run in tens rather than
        // hundredths, and its NumSize is 1 in every entry.
        temp.FacePos = new Vector3(2.4f, 21.8f, 0F);
        temp.EyePos = new Vector3(0F, 21.4f, 0F);
        temp.MouthPos = new Vector3(1.9f, 13.3f, 0F);
        temp.BodyPos = new Vector3(0F, -37f, 0F);
        temp.NumPos = new Vector3(0f, -66.9f, 0F);
        temp.NumSize = new Vector3(1f, 1f, 1f);
        temp.color = colorBlack;
        m_NGUI_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(2.4f, 21.8f, 0F);
        temp.EyePos = new Vector3(2.7f, 17.5f, 0F);
        temp.MouthPos = new Vector3(5.4f, -12.4f, 0F);
        temp.BodyPos = new Vector3(0F, -37f, 0F);
        temp.NumPos = new Vector3(0f, -66.9f, 0F);
        temp.NumSize = new Vector3(1f, 1f, 1f);
        temp.color = colorBlack;
        m_NGUI_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(2.4f, 21.8f, 0F);
        temp.EyePos = new Vector3(0.000000000f, -0.208f, 0f);
        temp.MouthPos = new Vector3(-0.014f, -24.5f, 0f);
        temp.BodyPos = new Vector3(0F, -37f, 0F);
        temp.NumPos = new Vector3(0f, -71.4f, 0F);
        temp.NumSize = new Vector3(1f, 1f, 1f);
        temp.color = colorBlack;
        m_NGUI_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0F, 20.5f, 0F);
        temp.EyePos = new Vector3(0f, 15.8f, 0F);
        temp.MouthPos = new Vector3(0F, 0f, 0F);
        temp.BodyPos = new Vector3(0F, -44.5f, 0F);
        temp.NumPos = new Vector3(0f, -66.9f, 0F);
        temp.NumSize = new Vector3(1f, 1f, 1f);
        temp.color = colorWhite;
        m_NGUI_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0F, 26f, 0F);
        temp.EyePos = new Vector3(-3.8f, 11.5f, 0F);
        temp.MouthPos = new Vector3(-3.2f, -6.2f, 0F);
        temp.BodyPos = new Vector3(0F, -34.1f, 0F);
        temp.NumPos = new Vector3(-1.5f, -70.2f, 0F);
        temp.NumSize = new Vector3(1f, 1f, 1f);
        temp.color = colorBlack;
        m_NGUI_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0F, 23.5f, 0F);
        temp.EyePos = new Vector3(-0.9f, 3.5f, 0F);
        temp.MouthPos = new Vector3(-1.8f, -13.5f, 0F);
        temp.BodyPos = new Vector3(0F, -44.7f, 0F);
        temp.NumPos = new Vector3(-1.5f, -70.2f, 0F);
        temp.NumSize = new Vector3(1f, 1f, 1f);
        temp.color = colorBlack;
        m_NGUI_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0F, 17.1f, 0F);
        temp.EyePos = new Vector3(1.5f, 11.8f, 0F);
        temp.MouthPos = new Vector3(-0.3f, -21.5f, 0F);
        temp.BodyPos = new Vector3(0F, -34.4f, 0F);
        temp.NumPos = new Vector3(-1.5f, -70.2f, 0F);
        temp.NumSize = new Vector3(1f, 1f, 1f);
        temp.color = colorBlack;
        m_NGUI_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0F, 17.6f, 0F);
        temp.EyePos = new Vector3(0f, 5.6f, 0F);
        temp.MouthPos = new Vector3(-0.6f, -26.8f, 0F);
        temp.BodyPos = new Vector3(0F, -40.6f, 0F);
        temp.NumPos = new Vector3(-1.5f, -70.2f, 0F);
        temp.NumSize = new Vector3(1f, 1f, 1f);
        temp.color = colorBlack;
        m_NGUI_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0F, 7f, 0F);
        temp.EyePos = new Vector3(0F, 17.1f, 0F);
        temp.MouthPos = new Vector3(0F, -18.6f, 0F);
        temp.BodyPos = new Vector3(0F, -42.4f, 0F);
        temp.NumPos = new Vector3(-1.5f, -70.2f, 0F);
        temp.NumSize = new Vector3(1f, 1f, 1f);
        temp.color = colorBlack;
        m_NGUI_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0F, 24.7f, 0F);
        temp.EyePos = new Vector3(0F, 16.8f, 0F);
        temp.MouthPos = new Vector3(0.9f, -5f, 0F);
        temp.BodyPos = new Vector3(0F, -45.9f, 0F);
        temp.NumPos = new Vector3(-1.5f, -70.2f, 0F);
        temp.NumSize = new Vector3(1f, 1f, 1f);
        temp.color = colorWhite;
        m_NGUI_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0F, 19.1f, 0F);
        temp.EyePos = new Vector3(-0.6f, 20.6f, 0F);
        temp.MouthPos = new Vector3(-1.8f, -19.1f, 0F);
        temp.BodyPos = new Vector3(0F, -43.3f, 0F);
        temp.NumPos = new Vector3(-1.5f, -70.2f, 0F);
        temp.NumSize = new Vector3(1f, 1f, 1f);
        temp.color = colorWhite;
        m_NGUI_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(0F, 17.4f, 0F);
        temp.EyePos = new Vector3(0F, 0f, 0F);
        temp.MouthPos = new Vector3(0F, 0f, 0F);
        temp.BodyPos = new Vector3(0F, -49.4f, 0F);
        temp.NumPos = new Vector3(-1.5f, -70.2f, 0F);
        temp.NumSize = new Vector3(1f, 1f, 1f);
        temp.color = colorBlack;
        m_NGUI_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(-2.7f, 21.8f, 0F);
        temp.EyePos = new Vector3(0F, 21.4f, 0F);
        temp.MouthPos = new Vector3(1.9f, 13.3f, 0F);
        temp.BodyPos = new Vector3(6.74f, -50.7f, 0F);
        temp.NumPos = new Vector3(0f, -66.9f, 0F);
        temp.NumSize = new Vector3(1f, 1f, 1f);
        temp.color = colorBlack;
        m_NGUI_Emotion_Corrention_List.Add(temp);

        temp.FacePos = new Vector3(2.4f, 21.8f, 0F);
        temp.EyePos = new Vector3(0F, 21.4f, 0F);
        temp.MouthPos = new Vector3(1.9f, 13.3f, 0F);
        temp.BodyPos = new Vector3(0F, -53f, 0F);
        temp.NumPos = new Vector3(0f, -66.9f, 0F);
        temp.color = colorBlack;
        temp.NumSize = new Vector3(1f, 1f, 1f);
        m_NGUI_Emotion_Corrention_List.Add(temp);
    }

    void OnApplicationFocus(bool focusStatus)
    {
    }

    void OnApplicationPause(bool focusStatus)
    {
        // Saves only when the app is being paused, in classic mode, during a game that has not
        // ended; stage games are never written here.
        if (focusStatus)
        {
            if (MainSceneScript.mode == GameMode.Classic)
            {
                if (MainSceneScript.isGameStarted)
                {
                    if (Instance.isGameOver == false)

                        Instance.SaveGameData();
                }
            }
        }
    }

    void OnApplicationQuit()
    {
        // Saves on the same terms as a pause, then cancels the normal quit and kills the process,
        // so the save has to finish before Kill runs.
        if (MainSceneScript.isGameStarted && MainSceneScript.mode == GameMode.Classic)
        {
            if (Instance.isGameOver == false)
                Instance.SaveGameData();
        }

        Application.CancelQuit();
        Process.GetCurrentProcess().Kill();
    }

    public GAMESCENE_DATA GameSceneData
    {
        get { return m_GameSceneData; }
    }

    public void SaveGameData()
    {
        // While a clear or result popup exists, the save file is deleted and nothing new is
        // written.
        if (GameObject.Find("clear_popup"))
        {
            DeleteSaveData();
            return;
        }

        if (GameObject.Find("result_popup"))
        {
            DeleteSaveData();
            return;
        }

        GAMESCENE_DATA gameSceneData = new GAMESCENE_DATA();
        string path = Application.persistentDataPath;

        gameSceneData.m_Score = m_Score;
        // Seconds from the timer since the last Initialize.
        gameSceneData.m_Time = timer.ElapsedMilliseconds * 0.001f;
        gameSceneData.m_DragCount = m_dragCount;
        gameSceneData.m_HighestCellNum = m_currentHighestNum;
        gameSceneData.m_GetCoin = m_GetCoin;
        gameSceneData.m_ExistHighNum256 = isExistHighNum256;
        gameSceneData.m_ExistHighNum1024 = isExistHighNum1024;
        gameSceneData.m_ContinueCount = m_Continue_Count;
        // Stored as is; LoadGameData adds these amounts to m_Score again.
        gameSceneData.m_TempAddScore = TempAddScore;

        // Records whether an object named Result exists; LoadGameData copies this into
        // isLoadGameResultOn.
        if (GameObject.Find("Result"))
            gameSceneData.isResultOn = true;
        else
            gameSceneData.isResultOn = false;

        for (int i = 0; i < m_BlockCreate_Manager.m_Panel_List.Count; i++)
        {
            Panel_Script panelScript = m_BlockCreate_Manager.m_Panel_List[i];
            PANEL_DATA panelData = new PANEL_DATA();

            panelData.m_BlockNum = panelScript.m_BlockNum;
            // The grid position is cast to int; the transform's local position and scale are saved
            // as floats.
            panelData.m_PosX = (int) panelScript.Pos.x;
            panelData.m_PosY = (int) panelScript.Pos.y;

            panelData.blockType = panelScript.cellType;
            panelData.attrType1 = panelScript.attrType1;
            panelData.attrType2 = panelScript.attrType2;
            panelData.attrType3 = panelScript.attrType3;
            panelData.attrValue1 = panelScript.attrValue1;

            panelData.m_TransformPosX = panelScript.transform.localPosition.x;
            panelData.m_TransformPosY = panelScript.transform.localPosition.y;
            panelData.m_TransformPosZ = panelScript.transform.localPosition.z;

            panelData.m_TransformScaleX = panelScript.transform.localScale.x;
            panelData.m_TransformScaleY = panelScript.transform.localScale.y;
            panelData.m_TransformScaleZ = panelScript.transform.localScale.z;

            gameSceneData.m_PanelList.Add(panelData);
        }

        string filePath;
        string name = "/GameSceneData.bin";
        filePath = path + name;

        DirectoryInfo dirInfo = new DirectoryInfo(path);
        if (!dirInfo.Exists)
            dirInfo.Create();

        // The old file is deleted before FileMode.Create; BinaryFormatter writes the whole
        // GAMESCENE_DATA graph, so it and PANEL_DATA must be serializable for Serialize to
        // succeed.
        if (File.Exists(filePath) == true)
            File.Delete(filePath);

        BinaryFormatter bFormatter = new BinaryFormatter();
        FileStream fStream = new FileStream(filePath, FileMode.Create);
        bFormatter.Serialize(fStream, gameSceneData);
        fStream.Close();
    }

    public void DeleteSaveData()
    {
        string path = Application.persistentDataPath;

        string filePath;
        string name = "/GameSceneData.bin";

        filePath = path + name;

        // Any exception from File.Delete is swallowed; m_GameSceneData becomes null only when the
        // delete returns without throwing, which includes a missing file.
        try
        {
            File.Delete(filePath);

            m_GameSceneData = null;
        }
        catch
        {
        }
    }

    public bool LoadDataCheck()
    {
        // Returns true only when the file opens and deserializes; a missing file, a read error or
        // a cast failure all return false. On success m_GameSceneData holds the read data.
        bool hasData = false;

        string path = Application.persistentDataPath;

        string filePath;
        string name = "/GameSceneData.bin";
        filePath = path + name;

        try
        {
            using (FileStream fs = new FileStream(filePath, FileMode.Open))
            {
                BinaryFormatter bFormatter = new BinaryFormatter();
                m_GameSceneData = (GAMESCENE_DATA) bFormatter.Deserialize(fs);
                fs.Close();
            }

            hasData = true;
        }
        catch (Exception)
        {
            hasData = false;
        }

        return hasData;
    }

    public void LoadGameData()
    {
        // Assumes a resumed game, then falls back to false with the fields left untouched if the
        // file cannot be opened or read.
        isContinueGame = true;

        string path = Application.persistentDataPath;

        string filePath;
        string name = "/GameSceneData.bin";

        filePath = path + name;

        FileStream fs = null;

        try
        {
            fs = new FileStream(filePath, FileMode.Open);
            BinaryFormatter bFormatter = new BinaryFormatter();
            m_GameSceneData = (GAMESCENE_DATA) bFormatter.Deserialize(fs);
            fs.Close();
            Debug.Log("@## Load GameSceneData " + filePath);
        }
        catch (Exception)
        {
            if (fs != null)
                fs.Close();

            Debug.Log("@## Load Fail GameSceneData " + filePath);
            isContinueGame = false;
            return;
        }

        // Copies the saved counters and flags into this object, replacing the values from before
        // the load.
        m_Score = m_GameSceneData.m_Score;
        m_CurrentSecond = m_GameSceneData.m_Time;
        m_currentHighestNum = m_GameSceneData.m_HighestCellNum;
        m_GetCoin = m_GameSceneData.m_GetCoin;
        isExistHighNum256 = m_GameSceneData.m_ExistHighNum256;
        isExistHighNum1024 = m_GameSceneData.m_ExistHighNum1024;
        m_Continue_Count = m_GameSceneData.m_ContinueCount;
        TempAddScore = m_GameSceneData.m_TempAddScore;
        isLoadGameResultOn = m_GameSceneData.isResultOn;

        // Saved amounts are added on top of the saved score: a score of 1000 with TempAddScore
        // [40, 60] loads as 1100.
        if (TempAddScore.Count != 0)
        {
            for (int i = 0; i < TempAddScore.Count; ++i)
            {
                m_Score += TempAddScore[i];
            }
        }

        // Only the classic score label is refreshed here.
        m_TopInfo_Classic.score.text = m_Score.ToString();
    }

    public void LoadGameStageData(bool isNoPanel = false)
    {
        // A stage always counts as continued and starts from a fresh GAMESCENE_DATA built from the
        // stage layout.
        isContinueGame = true;
        m_GameSceneData = new GAMESCENE_DATA();

        m_TopInfo_Classic.gameObject.SetActive(false);
        m_TopInfo_Stage.gameObject.SetActive(true);
        
        // Targets come from the stage data, the gauge returns to 0, and the label is one-based, so
        // stageNum 0 shows 1.
        m_TopInfo_Stage.SetTartgetScore(m_StageData.clearScore,
            m_StageData.clearStar2, m_StageData.clearStar3);
        m_TopInfo_Stage.SetScoreGuage(0f);
        m_TopInfo_Stage.stageText.text = (MainSceneScript.stageNum + 1).ToString();

        if (!isNoPanel)
        {
            foreach (var panelData in m_StageData.stages)
            {
                // Empty cells are skipped; each other cell's uid becomes the block number.
                if (panelData.blockType != BlockType.Empty)
                {
                    PANEL_DATA data = new PANEL_DATA();
                    data.m_BlockNum = panelData.uid;
                    data.m_PosX = panelData.x;
                    data.m_PosY = panelData.y;

                    data.blockType = panelData.blockType;
                    data.attrType1 = panelData.attrType1;
                    data.attrType2 = panelData.attrType2;
                    data.attrType3 = panelData.attrType3;
                    data.attrValue1 = panelData.attrValue1;

                    m_GameSceneData.m_PanelList.Add(data);

                    // Both tests are strictly greater than: a 256 block sets neither flag, and a
                    // 512 block sets only the 256 flag.
                    if (data.m_BlockNum > 256)
                        m_GameSceneData.m_ExistHighNum256 = true;
                    if (data.m_BlockNum > 1024)
                        m_GameSceneData.m_ExistHighNum1024 = true;
                }
            }

            // These fields come from the GAMESCENE_DATA built above, where only the two
            // high-number flags may have been set from the layout.
            m_Score = m_GameSceneData.m_Score;
            m_CurrentSecond = m_GameSceneData.m_Time;
            m_currentHighestNum = m_GameSceneData.m_HighestCellNum;
            m_GetCoin = m_GameSceneData.m_GetCoin;
            isExistHighNum256 = m_GameSceneData.m_ExistHighNum256;
            isExistHighNum1024 = m_GameSceneData.m_ExistHighNum1024;
            m_Continue_Count = m_GameSceneData.m_ContinueCount;
            isLoadGameResultOn = m_GameSceneData.isResultOn;
        }

        // Runs even with isNoPanel, adding every TempAddScore amount to m_Score.
        if (TempAddScore.Count != 0)
        {
            for (int i = 0; i < TempAddScore.Count; ++i)
            {
                m_Score += TempAddScore[i];
            }
        }

        m_TopInfo_Stage.stageMissionInfo.UpdateScore(m_Score);
    }

    public void LoadStageData()
    {
        TextAsset tempFile = null;

        if (MainSceneScript.isTypeNormal)
        {
            // The file is named for the one-based stage, so stageNum 0 loads stage/Normal/1 or
            // stage/Normal_B/1; a missing asset gives null and the .text read throws.
            tempFile = Resources.Load("stage/Normal/" + (MainSceneScript.stageNum + 1)) as TextAsset;
        }
        else
        {
            tempFile = Resources.Load("stage/Normal_B/" + (MainSceneScript.stageNum + 1)) as TextAsset;
        }

        m_StageData = JsonUtility.FromJson<StageData>(tempFile.text);
        // Sizes default to 4 by 4; the 3x3 and 5x5 to 8x8 mapSize values override them, and any
        // other value keeps 4 by 4. LoadGameStageData and GameOverSequence read the sizes set
        // here.
        m_StageData.mapSizeX = 4;
        m_StageData.mapSizeY = 4;

        if (Data_Manager.Instance.m_StageData.mapSize == MAPSIZE.MAP_3x3)
        {
            m_StageData.mapSizeX = 3;
            m_StageData.mapSizeY = 3;
        }
        else if (Data_Manager.Instance.m_StageData.mapSize == MAPSIZE.MAP_5x5)
        {
            m_StageData.mapSizeX = 5;
            m_StageData.mapSizeY = 5;
        }
        else if (Data_Manager.Instance.m_StageData.mapSize == MAPSIZE.MAP_6x6)
        {
            m_StageData.mapSizeX = 6;
            m_StageData.mapSizeY = 6;
        }
        else if (Data_Manager.Instance.m_StageData.mapSize == MAPSIZE.MAP_7x7)
        {
            m_StageData.mapSizeX = 7;
            m_StageData.mapSizeY = 7;
        }
        else if (Data_Manager.Instance.m_StageData.mapSize == MAPSIZE.MAP_8x8)
        {
            m_StageData.mapSizeX = 8;
            m_StageData.mapSizeY = 8;
        }
    }


    public void CheckTutorial()
    {
        // Runs only when the stage names a tutorial prefab; the first stage also sends an
        // analytics event.
        if (!string.IsNullOrEmpty(m_StageData.tutorialPrefabName))
        {
            if (MainSceneScript.stageNum + 1 == 1)
            {
                GA_Event_Tutorial1();
            }

            Debug.Log("tutorial prefabName:" + m_StageData.tutorialPrefabName);
            // The prefab is loaded from Resources by that name and instantiated under
            // TutorialRoot.
            GameObject tutorialObj = Resources.Load(m_StageData.tutorialPrefabName) as GameObject;
            var newObject = Instantiate(tutorialObj, TutorialRoot);
            newObject.SetActive(true);
        }
    }

    public void CheckTutorialClassic()
    {
        int playTimeClassic = PlayerPrefs.GetInt("ClassicPlayTime", 0);
        // Counts classic games, one-based. Tutorial entries use negative stage numbers for classic
        // play: on the second classic game, playTimeClassic is 2 and matches stagenum -2. Only the
        // first match is shown.
        playTimeClassic++;

        foreach (var data in gamedata.tutorialData)
        {
            if (data.stagenum < 0 && data.stagenum == playTimeClassic * -1)
            {
                GameObject tutorialObj = Resources.Load(data.prefabName) as GameObject;
                var newObject = Instantiate(tutorialObj, TutorialRoot);
                newObject.SetActive(true);
                break;
            }
        }

        // The counter is saved whether or not a tutorial matched.
        PlayerPrefs.SetInt("ClassicPlayTime", playTimeClassic);
    }

    public void SendPush()
    {
        // Started by name, so the string must match the coroutine method.
        StartCoroutine("SendPushSoroutine");
    }

    IEnumerator SendPushSoroutine()
    {
        if (!isNotification)
            yield break;

        // Old reminders are cancelled first, then there is a one-second wait before new ones are
        // set.
        StopPush();

        yield return new WaitForSeconds(1.0f);

        int currentYear = System.DateTime.Now.ToLocalTime().Year;
        int currentMonth = System.DateTime.Now.ToLocalTime().Month;
        int currentDay = System.DateTime.Now.ToLocalTime().Day;
        int currentHour = System.DateTime.Now.ToLocalTime().Hour;
        int currentMinute = System.DateTime.Now.ToLocalTime().Minute;

        string[] desc = new string[2]
        {
            "DAILY REWARD has been delivered.\nChoose fortune coins",
            "Come back to get a reward each day!"
        };

        // One of the two messages is chosen at random, and all three reminders use it.
        int randNum = UnityEngine.Random.Range(0, 2);

        string description = randNum == 0 ? desc[0] : desc[1];

        // Reminders fall at 10:00 on three days. At 14:30 the first is 34 × 3600 − (14 × 3600 + 30
        // × 60) = 70200 s away, tomorrow at 10:00. At 08:15 it is 36000 − 29700 = 6300 s away,
        // today at 10:00. Each later reminder adds 86400 s.
        if (currentHour >= 10)
        {
            // Day2 - Current
            int reminingSecondDay2 =
                ((24 + 10) * (60 * 60)) - ((int) ((currentHour * 60.0f * 60.0f) + currentMinute * 60));

            // Day3 - Day2
            int reminingSecondDay3 = reminingSecondDay2 + (24 * (60 * 60));

            // Day4 - Day3
            int reminingSecondDay4 = reminingSecondDay3 + (24 * (60 * 60));

            // The same ids and text are used through LocalNotification on Android and through
            // SetNotification on iPhone; other platforms schedule nothing.
            if (Application.platform == RuntimePlatform.Android)
            {
                LocalNotification.SendNotification(notificationID1, reminingSecondDay2, "2048 Cell", description,
                    new Color32(255, 68, 68, 255), true,
                    true, true, "app_icon", LocalNotification.NotificationExecuteMode.Exact);
                LocalNotification.SendNotification(notificationID2, reminingSecondDay3, "2048 Cell", description,
                    new Color32(255, 68, 68, 255), true,
                    true, true, "app_icon", LocalNotification.NotificationExecuteMode.Exact);
                LocalNotification.SendNotification(notificationID3, reminingSecondDay4, "2048 Cell", description,
                    new Color32(255, 68, 68, 255), true,
                    true, true, "app_icon", LocalNotification.NotificationExecuteMode.Exact);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SetNotification(notificationID1, string.Empty, "2048 Cell", description, reminingSecondDay2);
                SetNotification(notificationID2, string.Empty, "2048 Cell", description, reminingSecondDay3);
                SetNotification(notificationID3, string.Empty, "2048 Cell", description, reminingSecondDay4);
            }
        }
        else
        {
            // Day1 - Current
            int reminingSecondDay1 =
                10 * (60 * 60) - ((int) ((currentHour * 60.0f * 60.0f) + currentMinute * 60));

            // Day2 - Day1
            int reminingSecondDay2 = reminingSecondDay1 + (24 * (60 * 60));

            // Day3 - Day2
            int reminingSecondDay3 = reminingSecondDay2 + (24 * (60 * 60));

            if (Application.platform == RuntimePlatform.Android)
            {
                LocalNotification.SendNotification(notificationID1, reminingSecondDay1, "2048 Cell", description,
                    new Color32(255, 68, 68, 255), true,
                    true, true, "app_icon", LocalNotification.NotificationExecuteMode.Exact);
                LocalNotification.SendNotification(notificationID2, reminingSecondDay2, "2048 Cell", description,
                    new Color32(255, 68, 68, 255), true,
                    true, true, "app_icon", LocalNotification.NotificationExecuteMode.Exact);
                LocalNotification.SendNotification(notificationID3, reminingSecondDay3, "2048 Cell", description,
                    new Color32(255, 68, 68, 255), true,
                    true, true, "app_icon", LocalNotification.NotificationExecuteMode.Exact);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SetNotification(notificationID1, string.Empty, "2048 Cell", description, reminingSecondDay1);
                SetNotification(notificationID2, string.Empty, "2048 Cell", description, reminingSecondDay2);
                SetNotification(notificationID3, string.Empty, "2048 Cell", description, reminingSecondDay3);
            }
        }
    }

    public void StopPush()
    {
        // Android cancels the three fixed ids; iPhone goes through CancelAllNotification; other
        // platforms do nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            LocalNotification.CancelNotification(notificationID1);
            LocalNotification.CancelNotification(notificationID2);
            LocalNotification.CancelNotification(notificationID3);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            CancelAllNotification();
        }
    }

    public void SetNotification(bool isOn)
    {
        // Stores the setting only; isNotification and the current reminders stay as they are until
        // the next Initialize reads the key.
        if (isOn == true)
            PlayerPrefs.SetInt("isNotification", 1);
        else
            PlayerPrefs.SetInt("isNotification", 0);
    }

    public void Init_Notification()
    {
    }

    public void SetNotification(int id, string ticker, string title, string body, int second)
    {
    }

    public void CancelAllNotification()
    {
    }

    void OnDestroy()
    {
        // Clears the static reference so Instance returns null once this component is destroyed.
        _instance = null;
    }

    public static void GA_LOG_SCREEN(string screen)
    {
        GoogleAnalyticsV4.getInstance().LogScreen(screen);
    }

    public static void GA_Event_PlayTime(long playtime)
    {
        // The category is Stage_ followed by the one-based stage number padded to five digits, so
        // stageNum 11 gives Stage_00012.
        GoogleAnalyticsV4.getInstance().LogEvent(new EventHitBuilder()
            .SetEventCategory(String.Format("Stage_{0:D5}", (MainSceneScript.stageNum + 1)))
            .SetEventAction("PlayTime").SetEventValue(playtime));
    }

    public static void GA_Event_ClearTime(long clearTime, int clearCount)
    {
        // Sends the average time per clear: 600 s over 3 clears sends 200.
        GoogleAnalyticsV4.getInstance().LogEvent(new EventHitBuilder()
            .SetEventCategory(String.Format("Stage_{0:D5}", (MainSceneScript.stageNum + 1)))
            .SetEventAction("ClearTime").SetEventValue((long) (clearTime / (float) clearCount)));
    }

    public static void GA_Event_Tutorial1()
    {
        GoogleAnalyticsV4.getInstance().LogEvent(new EventHitBuilder()
            .SetEventCategory(String.Format("Stage_{0:D5}", (MainSceneScript.stageNum + 1)))
            .SetEventAction("Tutorial1"));
    }

    public static void GA_Event_Classic()
    {
        GoogleAnalyticsV4.getInstance().LogEvent(new EventHitBuilder()
            .SetEventCategory("Classic")
            .SetEventAction("Classic"));
    }

    public static void GA_Event_MainCount(int playCount)
    {
        // Uses the fixed Stage_00000 category, so these plays are logged apart from any stage.
        GoogleAnalyticsV4.getInstance().LogEvent(new EventHitBuilder()
            .SetEventCategory("Stage_00000").SetEventAction("Play")
            .SetEventLabel(String.Format("PlayCount_{0:D5}", playCount))
            .SetEventValue(1));
    }

    public static void GA_Event_PlayCount(int playCount)
    {
        GoogleAnalyticsV4.getInstance().LogEvent(new EventHitBuilder()
            .SetEventCategory(String.Format("Stage_{0:D5}", (MainSceneScript.stageNum + 1))).SetEventAction("Play")
            .SetEventLabel(String.Format("PlayCount_{0:D5}", playCount))
            .SetEventValue(1));
    }

    public static void GA_Event_Continue()
    {
        // When any continue was used, the value is 100 divided by the stage's play count, so a
        // play count of 4 sends 25; with none used it sends 0.
        if (Instance.m_Continue_Count > 0)
        {
            var score = PlayerData.instance.GetScore(MainSceneScript.stageNum);
            GoogleAnalyticsV4.getInstance().LogEvent(new EventHitBuilder()
                .SetEventCategory(String.Format("Stage_{0:D5}", (MainSceneScript.stageNum + 1))).SetEventAction("Continue")
                .SetEventLabel("ClearContinue")
                .SetEventValue((long) (1f / score.playCount * 100f)));
        }
        else
        {
            var score = PlayerData.instance.GetScore(MainSceneScript.stageNum);
            GoogleAnalyticsV4.getInstance().LogEvent(new EventHitBuilder()
                .SetEventCategory(String.Format("Stage_{0:D5}", (MainSceneScript.stageNum + 1))).SetEventAction("Continue")
                .SetEventLabel("ClearContinue")
                .SetEventValue(0));
        }
    }

    public static void GA_Event_Clear(int totalStar, int totalScore, int leftMove)
    {
        var ga = GoogleAnalyticsV4.getInstance();
        var score = PlayerData.instance.GetScore(MainSceneScript.stageNum);
        // Sends four events for one clear; the first holds the clear rate in percent, so 3 clears
        // out of 4 plays sends 75.
        ga.LogEvent(new EventHitBuilder()
            .SetEventCategory(String.Format("Stage_{0:D5}", (MainSceneScript.stageNum + 1))).SetEventAction("Clear")
            .SetEventLabel(String.Format("ClearCount_{0:D5}", score.clearCount))
            .SetEventValue((int) (score.clearCount / (float) score.playCount * 100)));
        ga.LogEvent(new EventHitBuilder()
            .SetEventCategory(String.Format("Stage_{0:D5}", (MainSceneScript.stageNum + 1)))
            .SetEventAction("Score").SetEventLabel("StageScore").SetEventValue(totalScore));
        ga.LogEvent(new EventHitBuilder()
            .SetEventCategory(String.Format("Stage_{0:D5}", (MainSceneScript.stageNum + 1)))
            .SetEventAction("Star").SetEventLabel("StarCount").SetEventValue(totalStar));
        ga.LogEvent(new EventHitBuilder()
            .SetEventCategory(String.Format("Stage_{0:D5}", (MainSceneScript.stageNum + 1)))
            .SetEventAction("Move").SetEventLabel("MoveRemain").SetEventValue(leftMove));
    }
}
