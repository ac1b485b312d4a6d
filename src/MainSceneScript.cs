using UnityEngine;

// The start of "New_UI": the game state kept across scene loads, and the lobby or the game it opens in.
public class MainSceneScript : MonoBehaviour
{
    public static GameMode mode = GameMode.StageSelect;
    public static int stageNum;
    public static bool isDirectGame;
    public static bool isGameStarted;
    public static int playCount;
    public static int originScreenHeight;
    public static float dpi;
    public static bool isTypeNormal = true;

    public static MainSceneScript Instance;

    public Camera camGame;
    public Camera camUI;

    void Awake()
    {
        Instance = this;
        isGameStarted = false;
    }

    void Start()
    {
        if (mode == GameMode.Classic || mode == GameMode.Stage)
        {
            if (mode == GameMode.Stage)
            {
                Data_Manager.Instance.LoadStageData();
            }

            // The game's data first (the board's tiles, which it colours, build on first use), then the
            // blocks laid out from that data, then the buttons.
            Data_Manager.Instance.Init();
            Data_Manager.Instance.m_BlockCreate_Manager.Init();
            Data_Manager.Instance.m_Button_Manager.Init();

            isGameStarted = true;
            playCount++;
        }
        else
        {
            // The saved sound settings and stats counts, which Data_Manager.Initialize reads in a game.
            Data_Manager dm = Data_Manager.Instance;
            dm.isBGMOn = PlayerPrefs.GetInt("BGM_STATE", 1) == 1;
            dm.isSFXOn = PlayerPrefs.GetInt("SFX_STATE", 1) == 1;
            dm.Audio.volume = dm.isSFXOn ? 1f : 0f;
            for (int i = 0; i < 12; i++)
            {
                dm.m_GetNumCell[i] = PlayerPrefs.GetInt("GetNum_Cell_" + (2 << i), 0);
            }
            dm.m_Sound_Manager.m_MainBGM.Play();
            dm.SetMainBGMVolume();
            dm.CheckDailyReward();
        }

        Data_Manager.isSceneLoading = false;
    }

    public static float GetDPI()
    {
        return Screen.dpi;
    }

    // A 50 dp banner in the 1280-high canvas; none once ads are removed.
    public static float CalculateBannerHeight()
    {
        if (PlayerPrefs.GetInt("RemoveAds", 0) == 1)
        {
            return 0f;
        }

        return 50f * dpi / 160f * 1280f / Screen.height;
    }

    public void Button_Classic()
    {
        mode = GameMode.Classic;
        isDirectGame = true;
        UILoader.OpenReloadLevel(false);
    }

    // num is the stage as shown, from 1: a shipped stage no higher than the highest open one.
    public void Button_Stage(int num)
    {
        if (num < 1 || num > Data_Manager.MAX_STAGE || num - 1 > PlayerData.instance.lastOpenLevel) return;
        mode = GameMode.Stage;
        stageNum = num - 1;
        isDirectGame = true;
        UILoader.OpenReloadLevel(false);
    }
}
