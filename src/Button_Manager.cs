/*
 * Handles the button callbacks of the game scene: popups, settings toggles, paid items, continue
 * after game over, sharing, scene changes and cloud save and load. Data_Manager.Instance.state is
 * the shared gate. Most openers run only from NONE (or MENU for sub-menus of the settings popup)
 * and set their own state, and PopupClose rebuilds the state from whichever known windows are
 * still active. Items and continues change the board directly through BlockCreate_Manager's panel
 * list and array, and BGPanel_Manager's tile grid gives target positions. Init must run before the
 * item buttons are used, because it sets up the item counters and wires the mission button. Start
 * begins a polling loop that shows the free-coin buttons whenever a rewarded video is ready.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections;
using TMPro;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;
using UnityEngine.Purchasing;

public class Button_Manager : MonoBehaviour, IInit {
    [Header("POPUP_OBJ")]
    public GameObject m_Menu_Obj;
    public GameObject m_Result_Obj;
    public GameObject m_ResultStage_Obj;
    public GameObject m_Stats_Obj;
    public GameObject m_Help;

    public GameObject m_Store_Obj;
    public GameObject m_MusicCollect_Obj;
    public GameObject m_MyBGMSetting_Obj;
    public GameObject m_MyBGMIngame_Obj;
    public GameObject m_Language_Obj;
    public GameObject m_GooglePlay_Obj;
    public GameObject m_FreeCoin_Window;
    public GameObject m_Item_Help;
    public GameObject m_Mission_Obj;
    public GameObject m_MissionStage_Obj;
    public GameObject m_BeatSelect_Obj;
    public GameObject m_ItemUsePopup;

    public GameObject m_StageFailed;
    public GameObject m_PausePopup;

    public BasicPopup m_BasicPopup;

    [Header("FREE COIN")]
    public GameObject m_FreeCoinStore_Obj;
    public GameObject m_FreeCoin_Obj;

    [Header("MENU BUTTON")]
    public Button m_MissionClassicBtn;

    [Header("ITEM")]
    public BlockCreate_Manager m_BlockCreateManager;
    public BGPanel_Manager m_BGPanel_Manager;

    [Header("NIGHT MODE")]
    public GameObject m_BG_NightModeOff;
    public GameObject m_BG_NightModeOn;
    public TextMeshProUGUI m_MiddleInfo;
    public SpriteRenderer m_BG1;
    public SpriteRenderer m_BG2;
    public TextMeshProUGUI m_BestText;

    [Header("BG SET")]
    public Sprite[] m_Backgrounds;
    public SpriteRenderer m_BG_Left;
    public SpriteRenderer m_BG_Right;
    public SpriteRenderer m_BG_Center;

    [Header("MANAGER")]
    public Touch_Manager m_Touch_Manager;
    public Share m_Share;
    public NativeShare m_ShareiOS;

    public WarningEffect_Script m_WarningEffect_Script;

    [Header("SMOKE")]
    public GameObject m_SmokeEffect;

    public EventSystem m_EventSystem;

    /// <summary>
    /// Fixed ids for the three daily reminders, so NotificationOff can cancel the same Android
    /// notifications that NotificationOn scheduled.
    /// </summary>
    private int notificationID1 = 1;
    private int notificationID2 = 2;
    private int notificationID3 = 3;

    public GameObject m_Beat_Get_Guide;
    public GameObject m_Beat_Change_Guide;

    /// <summary>
    /// Set by Item_Hammer and cleared by cancel_item_hammer or by either do_item_hammer method.
    /// While it is false, the two do_ methods do nothing, so a tap on the board only costs a hammer
    /// after the hammer button has armed it.
    /// </summary>
    private bool item_hammer_waiting = false;

    /// <summary>
    /// Starts the free-coin poll once per scene; the loop runs until this component is disabled or
    /// destroyed.
    /// </summary>
    void Start () {
        StartCoroutine("CheckFreeCoinSimple");
    }

    /// <summary>
    /// Chooses the Stage or Classic top bar by the current mode, so the item counters shown belong
    /// to that mode's UI. It then applies the volumes saved in PlayerPrefs through SetFirstIcon.
    /// </summary>
    public void Init () {
        if (MainSceneScript.mode == GameMode.Stage) {
            Data_Manager.Instance.m_TopInfo_Stage.ItemSetup();
        } else {
            Data_Manager.Instance.m_TopInfo_Classic.ItemSetup();
        }
        m_MissionClassicBtn.onClick.AddListener(OnMissionButton);


        SetFirstIcon();
    }
    /// <summary>
    /// The same mission button opens the stage mission list in Stage mode and the classic one in
    /// every other mode.
    /// </summary>
    public void OnMissionButton()
    {
        if (MainSceneScript.mode == GameMode.Stage) {
            PopupOpen(m_MissionStage_Obj);
        } else {
            PopupOpen(m_Mission_Obj);
        }
    }

    /// <summary>
    /// Opening is refused during game over, while a scene is loading, or when any menu state other
    /// than NONE is active, so only one popup chain is open at a time. Only the window named
    /// "setting_popup" moves the state to MENU. Every other window opens while the state stays
    /// NONE, which leaves other NONE-gated buttons usable.
    /// </summary>
    public void PopupOpen (GameObject window) {
        if (Data_Manager.Instance.isGameOver) {
            return;
        }

        if( Data_Manager.isSceneLoading ) {
            return;
        }

        if (Data_Manager.Instance.state != MENU_STATE.NONE) {
            return;
        }
        
        // MENU is the state that Button_Language and Button_MyBGMSetting require, so those
        // sub-menus can only open from the settings popup.
        if (window.transform.name == "setting_popup") 
        {
            Data_Manager.Instance.state = MENU_STATE.MENU;
        } 
       
        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND); //메뉴 열림
        Data_Manager.Instance.Play_SFX(SFX.MOVE_SOUND);

        window.SetActive(true);

	}

	/// <summary>
	/// The state is first reset to NONE and then raised again if a known window is still active;
	/// GameObject.Find only finds active objects. The checks run in order, so the last match wins.
	/// If the result, game-over and description windows are all open, the state ends as STATS.
	/// </summary>
	public void PopupClose (GameObject window) {
        Data_Manager.Instance.state = MENU_STATE.NONE;

        if ( GameObject.Find("Result") ) {
            Data_Manager.Instance.state = MENU_STATE.RESULT;
        }
		if ( GameObject.Find("GameOverPopup")) {
			Data_Manager.Instance.state = MENU_STATE.CONTINUE;
		}
		if ( GameObject.Find("DescriptionWindow")) {
			Data_Manager.Instance.state = MENU_STATE.STATS;
		}

        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
		window.SetActive(false);
	}

	public void ShowLeaderBoard () {
        Native_Manager.Instance.ShowLeaderBoard();
	}

	public void ShowAchieveMent () {
        Native_Manager.Instance.ShowAchievement();
	}

    /// <summary>
    /// Each cycle waits 3 s, shows both free-coin buttons if a rewarded video is loaded and hides
    /// them if not, then waits 5 s. That gives an 8 s period, and the buttons stay hidden for the
    /// first 3 s after Start.
    /// </summary>
    IEnumerator CheckFreeCoinSimple() {
		ResetFreeCoin();

        while (true) {
			yield return new WaitForSeconds(3f);

			if (Ads_Manager.Instance().IsRewardVideoLoaded() == false) {
				ResetFreeCoin();
			}
			else {
				ShowFreeCoin();
			}

			yield return new WaitForSeconds(5f);
		}
	}

    /// <summary>
    /// A time-based check of the free-coin window that uses PlayerPrefs keys: every 300 s it
    /// compares the stored time with the current local time, then waits a further 20 s.
    /// </summary>
    IEnumerator CheckFreeCoin() {
		while(true) {
			yield return new WaitForSeconds(300f);

			int lastYear = PlayerPrefs.GetInt("FreeCoinYear", 0);
			int lastMonth = PlayerPrefs.GetInt("FreeCoinMonth", 0);
			int lastDay = PlayerPrefs.GetInt("FreeCoinDay", 0);
			int lastHour = PlayerPrefs.GetInt("FreeCoinHour", 0);
			int lastMinute = PlayerPrefs.GetInt("FreeCoinMinute", 0);

			int currentYear = DateTime.Now.ToLocalTime().Year;
			int currentMonth = DateTime.Now.ToLocalTime().Month;
			int currentDay = DateTime.Now.ToLocalTime().Day;
			int currentHour = DateTime.Now.ToLocalTime().Hour;
			int currentMinute = DateTime.Now.ToLocalTime().Minute;

			// A stored year of 0 means nothing was saved yet. The current time is written, the
			// daily count is zeroed and SetFreeCoin schedules the buttons to show 5 s later.
			if (lastYear == 0) {
				PlayerPrefs.SetInt("FreeCoinYear", DateTime.Now.ToLocalTime().Year);
				PlayerPrefs.SetInt("FreeCoinMonth", DateTime.Now.ToLocalTime().Month);
				PlayerPrefs.SetInt("FreeCoinDay", DateTime.Now.ToLocalTime().Day);
				PlayerPrefs.SetInt("FreeCoinHour", DateTime.Now.ToLocalTime().Hour);
				PlayerPrefs.SetInt("FreeCoinMinute", DateTime.Now.ToLocalTime().Minute);
				PlayerPrefs.SetInt("FreeCoinCount", 0);

				SetFreeCoin();
			} else {
				// Packs a date into one number as year + month*100 + day, so month 3, day 5 adds
				// 305 to the year. The second pair mixes hour, day and minute into a minute-scale
				// key that is compared with a 5-unit margin.
				int lastTime = (int)(lastYear + (lastMonth * 100) + lastDay);
				int currentTime = (int)(currentYear + (currentMonth * 100) + currentDay);
				int lastTime2 = (int)(lastYear + (lastMonth * 100) + (lastHour * 60 * lastDay) + (lastHour * 60) + lastMinute);
				int currentTime2 = (int)(currentYear + (currentMonth * 100) + (currentHour * 60 * currentDay) + (currentHour * 60) + currentMinute);

				// The daily count is zeroed only when the day key has grown. In both branches the
				// buttons show once the minute key is at least 5 above the stored one, and they
				// are hidden otherwise.
				if (currentTime > lastTime) {
					PlayerPrefs.SetInt("FreeCoinCount", 0);

					if (currentTime2 >= lastTime2 + 5) {
						SetFreeCoin();
					} else {
						ResetFreeCoin();
					}
				} else {
					if (currentTime2 >= lastTime2 + 5) {
						SetFreeCoin();
					} else {
						ResetFreeCoin();
					}
				}
			}

			yield return new WaitForSeconds(20f);
		}
	}

	/// <summary>
	/// Hides both buttons now and shows them 5 s later through Invoke. Disabling this component
	/// does not cancel a pending Invoke, but destroying it does.
	/// </summary>
	void SetFreeCoin() {
        m_FreeCoinStore_Obj.SetActive(false);
        m_FreeCoin_Obj.SetActive(false);

        Invoke("ShowFreeCoin", 5f);
    }

	void ShowFreeCoin() {
        m_FreeCoinStore_Obj.SetActive(true);
        m_FreeCoin_Obj.SetActive(true);
    }

	void ResetFreeCoin() {
        m_FreeCoinStore_Obj.SetActive(false);
        m_FreeCoin_Obj.SetActive(false);
    }

    /// <summary>
    /// The video state and the success callback must be set before ShowVideoAds, because the
    /// callback is read when the reward is granted. The reward is the GOLD_AD_VIDEO entry from
    /// gameSettingDict; a missing key would throw inside the callback.
    /// </summary>
    public void GetFreeCoin() {
		Data_Manager.Instance.videoState = VIDEO_STATE.FREECOIN;
		Ads_Manager.Instance().OnRewardVideoSucess = () => {
			Data_Manager.Instance.AddCoin(Data_Manager.Instance.gameSettingDict["GOLD_AD_VIDEO"]);
			Data_Manager.Instance.Play_SFX(SFX.GIFT_SOUND);
		};

		Ads_Manager.Instance().ShowVideoAds();

		// Hides the buttons right after the ad is requested. They return only when the next poll
		// in CheckFreeCoinSimple finds a loaded video.
		ResetFreeCoin();
		Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
    }

    /// <summary>
    /// A missing BGM_STATE key counts as 1 (on), so the first press turns music off. The saved
    /// flag, the source volume and isBGMOn are flipped together, then SetMainBGMVolume is called so
    /// the main music follows the new flag.
    /// </summary>
    public void Button_BGM () {
        int bgm_state = PlayerPrefs.GetInt("BGM_STATE", 1);
		if ( bgm_state == 0 ) {
			PlayerPrefs.SetInt("BGM_STATE", 1);
            Data_Manager.Instance.AudioBGM.volume = 1;
            Data_Manager.Instance.isBGMOn = true;
		} else {
            PlayerPrefs.SetInt("BGM_STATE", 0);
            Data_Manager.Instance.AudioBGM.volume = 0;
            Data_Manager.Instance.isBGMOn = false;
        }
        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
        Data_Manager.Instance.SetMainBGMVolume();
    }

	/// <summary>
	/// Same toggle as Button_BGM for effects, with SFX_STATE defaulting to on. The button sound
	/// plays after the change, so it is silent when effects have just been turned off.
	/// </summary>
	public void Button_SFX () {
        int sfx_state = PlayerPrefs.GetInt("SFX_STATE", 1);
        if ( sfx_state == 0 ) {
            PlayerPrefs.SetInt("SFX_STATE", 1);
            Data_Manager.Instance.Audio.volume = 1;
            Data_Manager.Instance.isSFXOn = true;
        } else {
            PlayerPrefs.SetInt("SFX_STATE", 0);
            Data_Manager.Instance.Audio.volume = 0;
            Data_Manager.Instance.isSFXOn = false;
        }
        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
    }

	/// <summary>
	/// Flips NOTIFICATION_STATE (default 1) and schedules or cancels the three reminders to match.
	/// </summary>
	public void Button_Notification () {
        int notification_state = PlayerPrefs.GetInt("NOTIFICATION_STATE", 1);
        if ( notification_state == 0 ) {
            PlayerPrefs.SetInt("NOTIFICATION_STATE", 1);
            NotificationOn();
        } else {
            PlayerPrefs.SetInt("NOTIFICATION_STATE", 0);
            NotificationOff();
        }
        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
    }

    /// <summary>
    /// Cancels earlier reminders first, so toggling on twice never leaves two sets of the same ids
    /// scheduled.
    /// </summary>
    void NotificationOn() {
        NotificationOff();

        int year = DateTime.Now.ToLocalTime().Year;
        int month = DateTime.Now.ToLocalTime().Month;
        int day = DateTime.Now.ToLocalTime().Day;
        int hour = DateTime.Now.ToLocalTime().Hour;
        int minute = DateTime.Now.ToLocalTime().Minute;

        string ticker = "2048";

        string message = "Time to get free coin";

        // The delays aim at 10:00 local time. From 10:00 onward the first reminder is the next
        // morning: at 15:30, s1 = 122400 - 54000 - 1800 = 66600 s (18.5 h), which lands at 10:00.
        // s2 and s3 add one and two days. Seconds are ignored, so the time can be up to a minute
        // late.
        if ( hour >= 10 ) {
            int s1 = 34 * 60 * 60 - hour * 60 * 60 - minute * 60;
            int s2 = s1 + 24 * 60 * 60;
            int s3 = s2 + 24 * 60 * 60;

            // Android reminders go through LocalNotification with exact timing. On iPhone the
            // calls go through SetNotification, and other platforms schedule nothing.
            if ( Application.platform == RuntimePlatform.Android ) 
            {
                LocalNotification.SendNotification (notificationID1, (long) s1, ticker, message, new Color32 (0xff, 68, 68, 255), true, true, true, "app_icon", LocalNotification.NotificationExecuteMode.Exact);
                LocalNotification.SendNotification (notificationID2, (long) s2, ticker, message, new Color32 (0xff, 68, 68, 255), true, true, true, "app_icon", LocalNotification.NotificationExecuteMode.Exact);
                LocalNotification.SendNotification (notificationID3, (long) s3, ticker, message, new Color32 (0xff, 68, 68, 255), true, true, true, "app_icon", LocalNotification.NotificationExecuteMode.Exact);
            }
            else if ( Application.platform == RuntimePlatform.IPhonePlayer ) 
            {
                SetNotification (notificationID1, "", ticker, message, s1);
                SetNotification (notificationID2, "", ticker, message, s2);
                SetNotification (notificationID3, "", ticker, message, s3);
            }
        }
        else 
        {
            // Before 10:00 the first reminder is the same morning: at 07:45, s1 = 36000 - 25200 -
            // 2700 = 8100 s (2 h 15 min). The other two follow at 24 h steps.
            int s1 = 10 * 60 * 60 - hour * 60 * 60 - minute * 60;
            int s2 = s1 + 24 * 60 * 60;
            int s3 = s2 + 24 * 60 * 60;

            if ( Application.platform == RuntimePlatform.Android ) 
            {
                LocalNotification.SendNotification (notificationID1, (long) s1, ticker, message, new Color32 (0xff, 68, 68, 255), true, true, true, "app_icon", LocalNotification.NotificationExecuteMode.Exact);
                LocalNotification.SendNotification (notificationID2, (long) s2, ticker, message, new Color32 (0xff, 68, 68, 255), true, true, true, "app_icon", LocalNotification.NotificationExecuteMode.Exact);
                LocalNotification.SendNotification (notificationID3, (long) s3, ticker, message, new Color32 (0xff, 68, 68, 255), true, true, true, "app_icon", LocalNotification.NotificationExecuteMode.Exact);
            }
            else if ( Application.platform == RuntimePlatform.IPhonePlayer ) 
            {
                SetNotification (notificationID1, "", ticker, message, s1);
                SetNotification (notificationID2, "", ticker, message, s2);
                SetNotification (notificationID3, "", ticker, message, s3);
            }
        }
    }

    /// <summary>
    /// Android cancels the three ids one by one, while iPhone uses CancelAllNotification. Other
    /// platforms do nothing.
    /// </summary>
    void NotificationOff() {
        if ( Application.platform == RuntimePlatform.Android ) 
        {
            LocalNotification.CancelNotification (notificationID1);
            LocalNotification.CancelNotification (notificationID2);
            LocalNotification.CancelNotification (notificationID3); 
        } 
        else if ( Application.platform == RuntimePlatform.IPhonePlayer ) 
        {
            CancelAllNotification ();
        }
    }

    public void Init_Notification () 
    {
    }

    public void SetNotification (int id, string ticker, string title, string body, int second) {

    }

    public void CancelAllNotification () {
    }

    /// <summary>
    /// Only reachable from the settings popup (state MENU). The state moves to LANGUAGE, so a
    /// second press does nothing until the language window sets the state back.
    /// </summary>
    public void Button_Language () {
        if (Data_Manager.Instance.state != MENU_STATE.MENU) {
            return;
        }

        m_Language_Obj.SetActive(true);
        Data_Manager.Instance.state = MENU_STATE.LANGUAGE;

        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
    }

    /// <summary>
    /// Opens the social window without any state check or state change.
    /// </summary>
    public void Button_Social () {
        Debug.Log("Social Click");

        m_GooglePlay_Obj.SetActive(true);

        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
    }

    public void Button_Help () {
        m_Help.SetActive(true);

        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
    }

    /// <summary>
    /// Store, music collection and in-game BGM each open only from NONE and set their own state.
    /// That blocks PopupOpen and the item buttons until the window closes.
    /// </summary>
    public void Button_Store () {
        if (Data_Manager.Instance.state != MENU_STATE.NONE) {
            return;
        }

        m_Store_Obj.SetActive(true);
        Data_Manager.Instance.state = MENU_STATE.STORE;

        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
    }

    public void Button_Music () {
        if (Data_Manager.Instance.state != MENU_STATE.NONE) {
            return;
        }

        m_MusicCollect_Obj.SetActive(true);
        Data_Manager.Instance.state = MENU_STATE.COLLECT;

        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
    }

    public void Button_MyBGMIngame()
    {
        if (Data_Manager.Instance.state != MENU_STATE.NONE)
        {
            return;
        }

        m_MyBGMIngame_Obj.SetActive(true);
        Data_Manager.Instance.state = MENU_STATE.MYBGM_INGAME;

        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
    }

    /// <summary>
    /// Opens from the settings popup (MENU) but stores MYBGM_INGAME, the same state as the in-game
    /// BGM window.
    /// </summary>
    public void Button_MyBGMSetting()
    {
        if (Data_Manager.Instance.state != MENU_STATE.MENU)
        {
            return;
        }

        m_MyBGMSetting_Obj.SetActive(true);
        Data_Manager.Instance.state = MENU_STATE.MYBGM_INGAME;

        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
    }

    /// <summary>
    /// Writing 5 to BeatChangeGuideCount on every open records that the beat selector has been
    /// seen, for whatever code reads that key.
    /// </summary>
    public void Button_BeatSelect()
    {
        if (Data_Manager.Instance.state != MENU_STATE.NONE)
        {
            return;
        }

        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
        Data_Manager.Instance.state = MENU_STATE.BEAT_SELECT;
        m_BeatSelect_Obj.SetActive(true);
        PlayerPrefs.SetInt("BeatChangeGuideCount", 5);
    }

	/// <summary>
	/// Repaints the two background sprites with the day or night palette. Whenever a warning is
	/// active, the warning effect is reset and started again in either mode.
	/// </summary>
	public void SetNightMode (bool isNightMode) {
		if (isNightMode) {
			m_BG1.color = new Color32(70, 77, 94, 255);
			m_BG2.color = new Color32(54, 51, 61, 255);

			if (Data_Manager.Instance.isWarning) {
				m_WarningEffect_Script.ResetEffect();
				m_WarningEffect_Script.StartEffect();
			}
		} else {
			m_BG1.color = new Color32(72, 69, 60, 255);
			m_BG2.color = new Color32(233, 231, 219, 255);

			if (Data_Manager.Instance.isWarning) {
				m_WarningEffect_Script.ResetEffect();
				m_WarningEffect_Script.StartEffect();
			}
		}

		// Classic boards are 4x4; Stage boards take their size from the stage data. The loop
		// indexes m_BG_List with these bounds, so the grid must be at least this large.
		int mapSizeX = 4;
		int mapSizeY = 4;

		if (MainSceneScript.mode == GameMode.Stage) {
			mapSizeX = Data_Manager.Instance.m_StageData.mapSizeX;
			mapSizeY = Data_Manager.Instance.m_StageData.mapSizeY;
		}

		for (int i = 0; i < mapSizeX; i++) {
			for (int j = 0; j < mapSizeY; j++) {
				m_BGPanel_Manager.m_BG_List[i, j].SetNightModeColor(isNightMode);
			}
		}
	}

    /// <summary>
    /// Applies the saved BGM and SFX flags to the audio sources at scene start. A stored value
    /// other than 0 or 1 leaves the volume unchanged.
    /// </summary>
    private void SetFirstIcon () {
        int bgm_state = PlayerPrefs.GetInt("BGM_STATE", 1);
        int sfx_state = PlayerPrefs.GetInt("SFX_STATE", 1);
        int night_state = PlayerPrefs.GetInt("NIGHT_STATE", 1);
        int notification_state = PlayerPrefs.GetInt("NOTIFICATION_STATE", 1);

        if (bgm_state == 1) {
            Data_Manager.Instance.AudioBGM.volume = 1;
        } else if (bgm_state == 0) {
            Data_Manager.Instance.AudioBGM.volume = 0;
        }
        if (sfx_state == 1) {
            Data_Manager.Instance.Audio.volume = 1;
        } else if (sfx_state == 0) {
            Data_Manager.Instance.Audio.volume = 0;
        }
        if (night_state == 1) {

        } else if (night_state == 0) {

        }
        if (notification_state == 1) {

        } else if (notification_state == 0) {

        }

    }

    /// <summary>
    /// The first step of the hammer. It does not spend the item: it shows the usage popup, arms
    /// item_hammer_waiting and blocks moves. The item is used later in do_item_hammer or
    /// do_item_hammerBlock.
    /// </summary>
    public void Item_Hammer()
    {
        if (Data_Manager.Instance.isGameOver)
        {
            return;
        }

        if (Data_Manager.Instance.state != MENU_STATE.NONE)
        {
            return;
        }

        // Item slot 4 is the hammer. With none left, the item store opens instead, but during a
        // tutorial the count is not checked, so the hammer can be armed with zero items.
        if (PlayerData.instance.GetItemCount(4) < 1 && UITutorial.currentTutorial == null)
        {
            Data_Manager.Instance.ShowItemStorePopup(4);
            return;
        }

        m_ItemUsePopup.SetActive(true);
        item_hammer_waiting = true;
        Data_Manager.Instance.cannotMove = true;
    }

    /// <summary>
    /// Disarms the hammer at once but unblocks moves only after 1 s, so the tap that cancelled it
    /// cannot also start a move.
    /// </summary>
    public void cancel_item_hammer()
    {
        m_ItemUsePopup.SetActive(false);
        item_hammer_waiting = false;

        LeanTween.delayedCall(1.0f, () => 
        {
            Data_Manager.Instance.cannotMove = false;
        });

        Data_Manager.Instance.Play_SFX(SFX.NOTMOVE_2);
    }

    /// <summary>
    /// Spends the armed hammer on a panel. The popup closes and the flag clears before any checks,
    /// so a refused target still disarms the hammer. Moves are unblocked after the same 1 s delay.
    /// </summary>
    public void do_item_hammer(Panel_Script script)
    {
        if (item_hammer_waiting)
        {
            m_ItemUsePopup.SetActive(false);
            item_hammer_waiting = false;

            LeanTween.delayedCall(1.0f, () =>
            {
                Data_Manager.Instance.cannotMove = false;
            });

            if (script != null)
            {
                // Wood and Stone panels, and a null target, refuse the hammer with the NOTMOVE_2
                // sound and cost nothing. Any other panel gets Bomb().
                if (script.cellType != BlockType.Wood && script.cellType != BlockType.Stone)
                {
                    script.Bomb();

                    Data_Manager.Instance.Play_SFX(SFX.COIN_SOUND);

                    // In a tutorial the panel still breaks, but no item is used and the counter is
                    // not updated.
                    if (UITutorial.currentTutorial == null)
                    {
                        PlayerData.instance.UseItem(4);
                        if (MainSceneScript.mode == GameMode.Classic) {
                            Data_Manager.Instance.m_TopInfo_Classic.ItemCountUpdate(4);
                        } else {
                            Data_Manager.Instance.m_TopInfo_Stage.ItemCountUpdate(4);
                        }
                    }
                }
                else
                {
                    Data_Manager.Instance.Play_SFX(SFX.NOTMOVE_2);
                }
            }
            else
            {
                Data_Manager.Instance.Play_SFX(SFX.NOTMOVE_2);
            }
        }
    }

    /// <summary>
    /// The tile version lowers the floor by one. When a Tile-mission tile reaches floor 0 it plays
    /// the clear effect. A tile already at 0 refuses the hammer and costs nothing. Inside a tutorial
    /// the floor is lowered but no item is used.
    /// </summary>
    public void do_item_hammerBlock(BGPanel_Script block) {
        if (item_hammer_waiting)
        {
            m_ItemUsePopup.SetActive(false);
            item_hammer_waiting = false;

            LeanTween.delayedCall(1.0f, () =>
            {
                Data_Manager.Instance.cannotMove = false;
            });

            // The BOMB effect plays before SetFloor and the BREAKTILE effect after it, both at the
            // tile position under the shared effect root.
            if (block.floor > 0) {
                Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.BOMB, block.transform.position, Quaternion.identity, BlockCreate_Manager.m_EffectRoot);
                block.SetFloor(block.floor - 1);
                Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.BREAKTILE, block.transform.position, Quaternion.identity, BlockCreate_Manager.m_EffectRoot);
                // A tile that reaches 0 triggers the clear effect only when the stage mission type
                // is Tile. On other mission types the floor just drops.
                if (block.floor == 0 && Data_Manager.Instance.m_StageData.mapType == MapMissionType.Tile) {
                    Data_Manager.Instance.m_BlockCreate_Manager.TileClearEffect(block.x, block.y);
                }
                Data_Manager.Instance.Play_SFX(SFX.COIN_SOUND);
                if (UITutorial.currentTutorial == null)
                {
                    PlayerData.instance.UseItem(4);
                    if (MainSceneScript.mode == GameMode.Classic) {
                        Data_Manager.Instance.m_TopInfo_Classic.ItemCountUpdate(4);
                    } else {
                        Data_Manager.Instance.m_TopInfo_Stage.ItemCountUpdate(4);
                    }
                }
            }
            else
            {
                Data_Manager.Instance.Play_SFX(SFX.NOTMOVE_2);
            }
        }
    }

    /// <summary>
    /// Uses one item from slot 3 right away, with no arming step and no tutorial exception.
    /// </summary>
    public void Item_AddMove()
    {
        if (Data_Manager.Instance.isGameOver)
        {
            return;
        }

        if (Data_Manager.Instance.state != MENU_STATE.NONE)
        {
            return;
        }

        if (PlayerData.instance.GetItemCount(3) < 1)
        {
            Data_Manager.Instance.ShowItemStorePopup(3);
            return;
        }
        PlayerData.instance.UseItem(3);
        // Remaining moves are the limit minus m_dragCount, so lowering the drag count grants
        // moves. With a limit of 20, 18 drags and ITEM_ADD_MOVE = 5, the count becomes 13 and the
        // display shows 7.
        Data_Manager.Instance.m_dragCount -= Data_Manager.Instance.gameSettingDict["ITEM_ADD_MOVE"];
        if (MainSceneScript.mode == GameMode.Classic) {
            Data_Manager.Instance.m_TopInfo_Classic.ItemCountUpdate(3);
        } else {
            Data_Manager.Instance.m_TopInfo_Stage.ItemCountUpdate(3);
            // Only Stage mode has a move counter to refresh; Classic only updates the item count.
            Data_Manager.Instance.m_TopInfo_Stage.stageMissionInfo.UpdateMove(Data_Manager.Instance.m_StageData.moveLimitArray[Data_Manager.Instance.stageLevel] - Data_Manager.Instance.m_dragCount);
        }


        Data_Manager.Instance.Play_SFX(SFX.COIN_SOUND);
        Data_Manager.Instance.Play_SFX(SFX.MOVE_SOUND);
    }

    /// <summary>
    /// Uses one item from slot 0, then moves every panel that is not Stone and not Vine to a random
    /// empty cell. Stone and Vine panels keep their cells.
    /// </summary>
    public void Item_Shuffle()
    {
        if (Data_Manager.Instance.isGameOver)
        {
            return;
        }

        if (Data_Manager.Instance.state != MENU_STATE.NONE)
        {
            return;
        }

        if (PlayerData.instance.GetItemCount(0) < 1)
        {
            Data_Manager.Instance.ShowItemStorePopup(0);
            return;
        }

        PlayerData.instance.UseItem(0);
        if (MainSceneScript.mode == GameMode.Classic) {
            Data_Manager.Instance.m_TopInfo_Classic.ItemCountUpdate(0);
        } else {
            Data_Manager.Instance.m_TopInfo_Stage.ItemCountUpdate(0);
        }
        

        int mapSizeX = 4;
        int mapSizeY = 4;

        if (MainSceneScript.mode == GameMode.Stage) {
            mapSizeX = Data_Manager.Instance.m_StageData.mapSizeX;
            mapSizeY = Data_Manager.Instance.m_StageData.mapSizeY;
        }

        Data_Manager.Instance.Play_SFX(SFX.COIN_SOUND);
        Data_Manager.Instance.Play_SFX(SFX.MOVE_SOUND);

        // Lifting the panels out first clears their cells. That gives at least as many empty cells
        // as lifted panels, so the random placement below always finds room.
        List<Panel_Script> panel_list = new List<Panel_Script>();
        for (int i = 0; i < mapSizeX; i++) {
            for (int j = 0; j < mapSizeY; j++) {
                if (m_BlockCreateManager.m_Panel_Array[i, j] != null) {
                    if (m_BlockCreateManager.m_Panel_Array[i, j].cellType == BlockType.Stone || m_BlockCreateManager.m_Panel_Array[i, j].attrType2 == CellType2.Vine) {
                        continue;
                    }
                    panel_list.Add(m_BlockCreateManager.m_Panel_Array[i, j]);
                    m_BlockCreateManager.m_Panel_Array[i, j] = null;
                }
            }
        }

        for (int i = 0; i < panel_list.Count; i++) {
            // Each lifted panel leaves a black smoke puff from the pool, returned to the pool
            // after 1 s.
            GameObject blacksmokeGO = ObjectPooler.Get(OBJECTPOOL.BLACKSMOKE).Spawn(panel_list[i].thisTransform.position, Quaternion.identity, BlockCreate_Manager.m_EffectRoot);
            blacksmokeGO.GetComponent<ParticleSystem>().Play();
            ObjectPooler.Get(OBJECTPOOL.BLACKSMOKE).Despawn(blacksmokeGO, 1f);
        }

        // Tries random cells until each lifted panel has landed; occupied picks are retried. The
        // list is consumed from the front, so each loop pass places at most one panel.
        while (panel_list.Count != 0) {
            int x = UnityEngine.Random.Range(0, mapSizeX);
            int y = UnityEngine.Random.Range(0, mapSizeY);

            if (m_BlockCreateManager.m_Panel_Array[x, y] == null) {
                m_BlockCreateManager.m_Panel_Array[x, y] = panel_list[0];

                float p_x = m_BGPanel_Manager.m_BG_List[x, y].transform.position.x;
                float p_y = m_BGPanel_Manager.m_BG_List[x, y].transform.position.y;

                Vector2 target_point = new Vector2(x, y);

                Vector2 another_point = new Vector2(p_x, p_y);

                // The visual target is the tile centre raised by 0.15 * Clamp01(4 / mapSizeY).
                // That is 0.15 for a height of 4 or less and 0.12 for a height of 5, so taller
                // boards get a smaller lift.
                another_point = new Vector3(another_point.x, another_point.y + 0.15f * Mathf.Clamp01(4.0f / mapSizeY));

                m_BlockCreateManager.m_Panel_Array[x, y].SwitchPosition(target_point, another_point);
                panel_list.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Spends item slot 1 to delete the 2-blocks. All guards run before the item is used: game
    /// over, a non-NONE state, the isItem2 flag, ExistBlock(2) returning false, or
    /// OnlyExistBlock(2) returning true each return without cost.
    /// </summary>
    public void Item_Genarate_2()
    {
        if (Data_Manager.Instance.isGameOver)
        {
            return;
        }

        if (Data_Manager.Instance.state != MENU_STATE.NONE)
        {
            return;
        }

        if (m_BlockCreateManager.isItem2)
        {
            return;
        }

        if (!m_BlockCreateManager.ExistBlock(2))
        {
            return;
        }

        if (m_BlockCreateManager.OnlyExistBlock(2))
        {
            return;
        }

        if (PlayerData.instance.GetItemCount(1) < 1)
        {
            Data_Manager.Instance.ShowItemStorePopup(1);
            return;
        }

        int ITEM_DEL_2 = Data_Manager.Instance.gameSettingDict["ITEM_DEL_2"];

        PlayerData.instance.UseItem(1);
        if (MainSceneScript.mode == GameMode.Classic) {
            Data_Manager.Instance.m_TopInfo_Classic.ItemCountUpdate(1);
        } else {
            Data_Manager.Instance.m_TopInfo_Stage.ItemCountUpdate(1);
        }

        // Clears the warning effect before the board changes. The bomb sound is queued 0.74 s
        // later, while DeleteBlock starts at once.
        m_WarningEffect_Script.ResetEffect();

        Data_Manager.Instance.Play_SFX(SFX.COIN_SOUND);
        Loom.QueueOnMainThread(InvokeBombSound, 0.74f);
        m_BlockCreateManager.DeleteBlock(2);
    }

    /// <summary>
    /// Same flow as Item_Genarate_2 for 4-blocks, using item slot 2 and the isItem4 flag.
    /// </summary>
    public void Item_Genarate_4()
    {
        if (Data_Manager.Instance.isGameOver)
        {
            return;
        }

        if (Data_Manager.Instance.state != MENU_STATE.NONE)
        {
            return;
        }

        if (m_BlockCreateManager.isItem4)
        {
            return;
        }

        if (!m_BlockCreateManager.ExistBlock(4))
        {
            return;
        }

        if (m_BlockCreateManager.OnlyExistBlock(4))
        {
            return;
        }

        if (PlayerData.instance.GetItemCount(2) < 1)
        {
            Data_Manager.Instance.ShowItemStorePopup(2);
            return;
        }

        PlayerData.instance.UseItem(2);
        if (MainSceneScript.mode == GameMode.Classic) {
            Data_Manager.Instance.m_TopInfo_Classic.ItemCountUpdate(2);
        } else {
            Data_Manager.Instance.m_TopInfo_Stage.ItemCountUpdate(2);
        }

        m_WarningEffect_Script.ResetEffect();

        Data_Manager.Instance.Play_SFX(SFX.COIN_SOUND);
        Loom.QueueOnMainThread(InvokeBombSound, 0.74f);
        m_BlockCreateManager.DeleteBlock(4);
    }

    void InvokeBombSound() {
		Data_Manager.Instance.Play_SFX(SFX.BOMB);
    }

    /// <summary>
    /// Spawns 3 to 6 smoke puffs (the integer Random.Range excludes 7) at the given position. Each
    /// puff gets a direction whose x and y have a magnitude from 0.3 to 1.0.
    /// </summary>
    private void CreateSmokeEffect(Transform trm) {
        int puffCount = UnityEngine.Random.Range(3, 7);
        int xcount = 0;
        int ycount = 0;
        for (int i = 0; i < puffCount; i++) {
            float x;
            float y;
            int randX = UnityEngine.Random.Range(0, 2);
            int randY = UnityEngine.Random.Range(0, 2);
            // At most floor(puffCount/2) puffs may take a negative x (and separately a negative
            // y); later picks go positive. With 5 puffs at most 2 point left, so the spread does
            // not lean to one side.
            if (randX == 0 && xcount < (int)(puffCount * 0.5f)) {
                x = UnityEngine.Random.Range(-1.0f, -0.3f);
                xcount++;
            } else {
                x = UnityEngine.Random.Range(0.3f, 1.0f);
            }
            if (randY == 0 && ycount < (int)(puffCount * 0.5f)) {
                y = UnityEngine.Random.Range(-1.0f, -0.3f);
                ycount++;
            } else {
                y = UnityEngine.Random.Range(0.3f, 1.0f);
            }

            GameObject newObj = Instantiate(m_SmokeEffect, trm.position, Quaternion.identity);

            SmokeEffect_Script smokeScript = newObj.GetComponent<SmokeEffect_Script>();
            smokeScript.SetDirection(x, y);
        }
    }

    /// <summary>
    /// Only acts while the continue prompt is up (state CONTINUE). In Stage mode the time since
    /// stageStartTime is added to the stage's total play time, saved and reported, and then the
    /// stage-failed window opens. Classic mode plays the score animation and opens the result.
    /// </summary>
    public void GameOver_GiveUp2(GameObject window) {
        if (Data_Manager.Instance.state != MENU_STATE.CONTINUE) {
            return;
        }

        if (MainSceneScript.mode == GameMode.Stage) {
            ScoreData scoreData = PlayerData.instance.GetScore(MainSceneScript.stageNum);
            long updatePlayTime = (long)(Time.time - Data_Manager.Instance.stageStartTime);
            scoreData.totalPlayTime = scoreData.totalPlayTime + updatePlayTime;
            PlayerData.instance.Save();
            Data_Manager.GA_Event_PlayTime(scoreData.totalPlayTime);

            Data_Manager.GA_Event_Continue();

            m_StageFailed.SetActive(true);
            return;
        }

        Data_Manager.Instance.GameOverScoreAnim();
        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
        Data_Manager.Instance.OpenResult();
    }

    /// <summary>
    /// Stage mode leaves straight to the main menu. Classic mode closes the given window and its
    /// background before opening the result.
    /// </summary>
    public void GameOver_GiveUp (GameObject window, GameObject background) {
        if (Data_Manager.Instance.state != MENU_STATE.CONTINUE) {
            return;
        }

        if (MainSceneScript.mode == GameMode.Stage) {
            Button_MainMenu();
            return;
        }

        window.SetActive(false);
        background.SetActive(false);

        Data_Manager.Instance.GameOverScoreAnim();

        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);

        Data_Manager.Instance.OpenResult();
    }

    /// <summary>
    /// Sets RESULT before showing the result window, so PopupClose and the share and stats buttons
    /// see the result state.
    /// </summary>
    private void OpenResult () {
		Data_Manager.Instance.state = MENU_STATE.RESULT;
		m_Result_Obj.SetActive(true);
    }

    /// <summary>
    /// Kept so that ContinueSuccess, which can run later as an ad callback, knows which game-over
    /// window to close.
    /// </summary>
    private GameObject gameoverWindow;
    private GameObject gameoverBG;
    [Obsolete("Use GameOver_Continue2()")]
    public void GameOver_Continue (GameObject window, GameObject background) {
        gameoverWindow = window;
        gameoverBG = background;

        if (Data_Manager.Instance.state != MENU_STATE.CONTINUE) {
            return;
        }

        bool showInfo = false;
        if (showInfo)
        {
            Data_Manager.Instance.m_Continue_Count = 0;
            Data_Manager.Instance.state = MENU_STATE.NONE;

            List<Panel_Script> del_list = new List<Panel_Script>();
            for (int i = 0; i < m_BlockCreateManager.m_Panel_List.Count; i++)
            {
                del_list.Add(m_BlockCreateManager.m_Panel_List[i]);
            }
            del_list.Sort((Panel_Script p1, Panel_Script p2) => {
                return
                    p1.m_BlockNum.CompareTo(p2.m_BlockNum);
            }
            );
            for (int j = 0; j < 3; j++)
            {
                m_BlockCreateManager.m_Panel_List.Remove(del_list[0]);
                for (int k = 0; k < 4; k++)
                {
                    for (int l = 0; l < 4; l++)
                    {
                        if (m_BlockCreateManager.m_Panel_Array[k, l] == del_list[0])
                        {
                            m_BlockCreateManager.m_Panel_Array[k, l] = null;
                        }
                    }
                }
                Destroy(del_list[0].gameObject);
                del_list.RemoveAt(0);
            }



            window.SetActive(false);
            background.SetActive(false);
            Data_Manager.Instance.isGameOver = false;
            Data_Manager.Instance.m_Continue_Count++;

            m_Touch_Manager.drag_Direction = DRAG_DIRECTION.NONE;

            Data_Manager.Instance.Play_SFX(SFX.COIN_SOUND);
            return;
        }

        // The price depends on whether the continue count is odd: (tryCount + 11) % 2 is 0 only
        // for odd counts. Count 0 gives 11 % 2 = 1, so the first continue costs GOLD_CONTINUE.
        // Count 1 gives 12 % 2 = 0, which plays a rewarded video outside the Windows editor and
        // continues with a 0-coin check inside it.
        int tryCount = Data_Manager.Instance.m_Continue_Count;
        int useCoin = 0;
        if (((tryCount + 11f) % 2f) == 0)
        {
            if (Data_Manager.Instance.m_Continue_Count != 0)
            {
                if (Application.platform == RuntimePlatform.WindowsEditor)
                {
                    useCoin = 0;
                }
                else
                {
                    useCoin = 0;

                    Data_Manager.Instance.videoState = VIDEO_STATE.CONTINUE;
                    Ads_Manager.Instance().OnRewardVideoSucess = ContinueSuccess;
                    Ads_Manager.Instance().ShowVideoAds();
                    return;
                }
            }
            else if (Data_Manager.Instance.m_Continue_Count == 0)
            {
                useCoin = Data_Manager.Instance.gameSettingDict["GOLD_CONTINUE"];
            }
        }
        else
        {
            useCoin = Data_Manager.Instance.gameSettingDict["GOLD_CONTINUE"];
        }

        // When the coins do not cover the price, the store opens and the game stays in CONTINUE,
        // so the prompt can be pressed again after buying.
        if (Data_Manager.Instance.CheckCoin(useCoin))
        {
            Data_Manager.Instance.UseCoin(useCoin);
            Data_Manager.Instance.Play_SFX(SFX.COIN_SOUND);
        }
        else
        {
            Data_Manager.Instance.ShowStorePopup();
            return;
        }

        Data_Manager.Instance.state = MENU_STATE.NONE;

        List<Panel_Script> del_list_x = new List<Panel_Script>();

        for (int i = 0; i < m_BlockCreateManager.m_Panel_List.Count; i++)
        {
            del_list_x.Add(m_BlockCreateManager.m_Panel_List[i]);
        }

        del_list_x.Sort((Panel_Script p1, Panel_Script p2) => {
            return
                p1.m_BlockNum.CompareTo(p2.m_BlockNum);
        }
        );

        // Each continue clears more blocks: 3 on the first, 4 on the second and 5 after that. The
        // sort above puts the smallest m_BlockNum first, so the lowest blocks go.
        int deleteCount = 0;
        
        if (tryCount == 0)
        {
            deleteCount = 3;
        }
        else if (tryCount == 1)
        {
            deleteCount = 4;
        }
        else if (tryCount >= 2)
        {
            deleteCount = 5;
        }

        bool deleteBlockByContinue = true;
        // A Stage game that ran out of moves gets 5 moves back instead of losing blocks.
        if (MainSceneScript.mode == GameMode.Stage && Data_Manager.Instance.m_isMoveOver) {
            deleteBlockByContinue = false;
            Data_Manager.Instance.m_isMoveOver = false;
            Data_Manager.Instance.m_dragCount -= 5;
            Data_Manager.Instance.m_TopInfo_Stage.stageMissionInfo.UpdateMove(Data_Manager.Instance.m_StageData.moveLimitArray[Data_Manager.Instance.stageLevel] - Data_Manager.Instance.m_dragCount);
        }

        if (deleteBlockByContinue) {
            int mapSizeX = 4;
            int mapSizeY = 4;
            if (MainSceneScript.mode == GameMode.Stage) {
                mapSizeX = Data_Manager.Instance.m_StageData.mapSizeX;
                mapSizeY = Data_Manager.Instance.m_StageData.mapSizeY;
            }

            // Each removed panel is taken out of the list, its cell is cleared in the array and
            // its object is destroyed, so the list and the array stay in step.
            for (int i = 0; i < deleteCount; i++) {
                m_BlockCreateManager.m_Panel_List.Remove(del_list_x[0]);
                for (int j = 0; j < mapSizeX; j++) {
                    for (int k = 0; k < mapSizeY; k++) {
                        if (m_BlockCreateManager.m_Panel_Array[j, k] == del_list_x[0]) {
                            m_BlockCreateManager.m_Panel_Array[j, k] = null;
                        }
                    }
                }
                Destroy(del_list_x[0].gameObject);
                del_list_x.RemoveAt(0);
            }
        }

        window.SetActive(false);
        background.SetActive(false);
        Data_Manager.Instance.isGameOver = false;
        Data_Manager.Instance.m_Continue_Count++;

        m_Touch_Manager.drag_Direction = DRAG_DIRECTION.NONE;
    }

    /// <summary>
    /// Records the window before the state check, so an ad-driven ContinueSuccess can close it. The
    /// price rule is the same as in GameOver_Continue: odd counts watch a video, even counts pay
    /// GOLD_CONTINUE.
    /// </summary>
    public void GameOver_Continue2 (GameObject window) {
        gameoverWindow = window;

        if (Data_Manager.Instance.state != MENU_STATE.CONTINUE) {
            return;
        }

        int tryCount = Data_Manager.Instance.m_Continue_Count;
        int useCoin = 0;

        if (((tryCount + 11f) % 2f) == 0) {
            if (Data_Manager.Instance.m_Continue_Count != 0) {
                if (Application.platform == RuntimePlatform.WindowsEditor) {
                    useCoin = 0;
                } else {
                    useCoin = 0;

                    Data_Manager.Instance.videoState = VIDEO_STATE.CONTINUE;
                    Ads_Manager.Instance().OnRewardVideoSucess = ContinueSuccess;
                    Ads_Manager.Instance().ShowVideoAds();
                    return;
                }
            } else if (Data_Manager.Instance.m_Continue_Count == 0) {
                useCoin = Data_Manager.Instance.gameSettingDict["GOLD_CONTINUE"];
            }
        } else {
            useCoin = Data_Manager.Instance.gameSettingDict["GOLD_CONTINUE"];
        }

        if (Data_Manager.Instance.CheckCoin(useCoin)) {
            Data_Manager.Instance.UseCoin(useCoin);
            Data_Manager.Instance.Play_SFX(SFX.COIN_SOUND);
        } else {
            Data_Manager.Instance.ShowStorePopup();
            return;
        }

        // Coin-paid continues finish here at once. Video continues reach ContinueSuccess through
        // OnRewardVideoSucess after the ad.
        ContinueSuccess();
    }

    /// <summary>
    /// Applies a continue: the state goes back to NONE and the lost condition is undone. Out of
    /// moves adds CONTINUE_ADD_MOVE moves, an expired time bomb adds bomb time, and a full board
    /// removes plain blocks. The game-over window closes, the count rises and input and audio are
    /// restored. gameoverWindow must already be set by one of the continue methods.
    /// </summary>
    public void ContinueSuccess () {
        int tryCount = Data_Manager.Instance.m_Continue_Count;

        Data_Manager.Instance.state = MENU_STATE.NONE;

        // Only Classic grows the removal with the count (3, 4, then 5); Stage always removes 3.
        int deleteCount = 3;
        if (MainSceneScript.mode == GameMode.Classic) {
            if (tryCount == 0) {
                deleteCount = 3;
            } else if (tryCount == 1) {
                deleteCount = 4;
            } else if (tryCount >= 2) {
                deleteCount = 5;
            }
        }

        // Lowering m_dragCount here makes the moves real at once. ContinueStageAction only
        // animates the counter.
        if (MainSceneScript.mode == GameMode.Stage && Data_Manager.Instance.m_isMoveOver) {
            Data_Manager.Instance.m_isMoveOver = false;
            Data_Manager.Instance.m_dragCount -= Data_Manager.Instance.gameSettingDict["CONTINUE_ADD_MOVE"];

            StartCoroutine(ContinueStageAction());
        }

        if (MainSceneScript.mode == GameMode.Stage && Data_Manager.Instance.m_isTimeBombOver) {
            Data_Manager.Instance.m_isTimeBombOver = false;
            StartCoroutine(ContinueStageTimeBombAction());
        }

        // The full-board flag is cleared before blocks are removed, so the removal runs once per
        // continue.
        if (m_BlockCreateManager.isStageCellFull) {
            m_BlockCreateManager.isStageCellFull = false;
            RemoveCellContinue(deleteCount);
            Debug.Log("RemoveCellContinue");
        }

        gameoverWindow.SetActive(false);
        Data_Manager.Instance.isGameOver = false;
        // The count is raised after deleteCount was chosen from it, so the next continue uses the
        // next price and size.
        Data_Manager.Instance.m_Continue_Count++;

        m_Touch_Manager.drag_Direction = DRAG_DIRECTION.NONE;

        Data_Manager.Instance.cannotMove = false;

        Data_Manager.Instance.m_Sound_Manager.StartAudioAnyway();
    }

    /// <summary>
    /// Only Normal panels with all three attribute types at 0 can be removed. They are sorted by
    /// ascending m_BlockNum and taken from the smallest.
    /// </summary>
    private void RemoveCellContinue(int delNum) {
        List<Panel_Script> del_list_x = new List<Panel_Script>();
        for (int i = 0; i < m_BlockCreateManager.m_Panel_List.Count; i++) {
            if (m_BlockCreateManager.m_Panel_List[i].cellType == BlockType.Normal
                    && m_BlockCreateManager.m_Panel_List[i].attrType1 == 0
                    && m_BlockCreateManager.m_Panel_List[i].attrType2 == 0
                    && m_BlockCreateManager.m_Panel_List[i].attrType3 == 0
                ) {
                del_list_x.Add(m_BlockCreateManager.m_Panel_List[i]);
            }
        }

        del_list_x.Sort((Panel_Script p1, Panel_Script p2) => {
            return
                p1.m_BlockNum.CompareTo(p2.m_BlockNum);
        }
        );

        int mapSizeX = 4;
        int mapSizeY = 4;

        if (MainSceneScript.mode == GameMode.Stage) {
            mapSizeX = Data_Manager.Instance.m_StageData.mapSizeX;
            mapSizeY = Data_Manager.Instance.m_StageData.mapSizeY;
        }

        Loom.QueueOnMainThread(InvokeBombSound, 0.74f);
        // Caps removal at one fewer than the candidates, so at least one plain block survives.
        // With 4 candidates and delNum 5, 3 go. With no candidates the cap is -1 and nothing is
        // removed.
        delNum = Mathf.Min(del_list_x.Count - 1, delNum);
        for (int i = 0; i < delNum; i++) {
            m_BlockCreateManager.m_Panel_List.Remove(del_list_x[0]);
            for (int j = 0; j < mapSizeX; j++) {
                for (int k = 0; k < mapSizeY; k++) {
                    if (m_BlockCreateManager.m_Panel_Array[j, k] == del_list_x[0]) {
                        m_BlockCreateManager.m_Panel_Array[j, k] = null;
                    }
                }
            }
            // Each panel leaves the list and the array first, then ItemDeleteBlock handles the
            // panel itself.
            del_list_x[0].ItemDeleteBlock();
            del_list_x.RemoveAt(0);
        }
    }

    /// <summary>
    /// Holds isBlokingAction for the whole animation. The "plus" trigger needs one frame before the
    /// animator reports the new state, so the wait starts after a yield.
    /// </summary>
    private IEnumerator ContinueStageAction() {
        Data_Manager.Instance.isBlokingAction = true;
        Data_Manager.Instance.m_TopInfo_Stage.stageMissionInfo.moveBoxAnimator.SetTrigger("plus");
        yield return 0;
        yield return new WaitWhile(() => {
            return Data_Manager.Instance.m_TopInfo_Stage.stageMissionInfo.moveBoxAnimator.GetCurrentAnimatorStateInfo(0).IsName("plus");
        });

        Debug.Log("ContinueStageAction");

        // Counts the display up from 1 to the moves now left, one step per 0.2 s with a coin
        // sound. With a limit of 20 and 17 drags, it shows 1, 2, 3 over 0.6 s.
        int targetNum = Data_Manager.Instance.m_StageData.moveLimitArray[Data_Manager.Instance.stageLevel] - Data_Manager.Instance.m_dragCount;

        for (int i = 0; i < targetNum; i++) {
            Data_Manager.Instance.m_TopInfo_Stage.stageMissionInfo.UpdateMove(i + 1);
            Data_Manager.Instance.Play_SFX(SFX.COIN_SOUND);
            yield return new WaitForSeconds(0.2f);
        }

        Data_Manager.Instance.isBlokingAction = false;
    }

    /// <summary>
    /// Runs CONTINUE_ADD_TIMEBOMB steps. In each step every TimeBomb panel gains 1 count and
    /// redraws, and a coin sound plays before the 0.2 s wait.
    /// </summary>
    private IEnumerator ContinueStageTimeBombAction() {
        Data_Manager.Instance.isBlokingAction = true;
        Debug.Log("ContinueStageTimeBombAction");

        int countAdd = Data_Manager.Instance.gameSettingDict["CONTINUE_ADD_TIMEBOMB"];

        for (int i = 0; i < countAdd; i++) {
            foreach (Panel_Script panel in m_BlockCreateManager.m_Panel_List) {
                if (panel.attrType1 == CellType1.TimeBomb) {
                    panel.timeBombCount += 1;
                    panel.UpdateTimeBomb();
                }
            }

            Data_Manager.Instance.Play_SFX(SFX.COIN_SOUND);
            yield return new WaitForSeconds(0.2f);
        }

        Data_Manager.Instance.isBlokingAction = false;
    }

    /// <summary>
    /// From NONE the button only plays its sound. From RESULT it also shares the best score, and in
    /// any other state it does nothing.
    /// </summary>
    public void Button_Share () {
        if (Data_Manager.Instance.state == MENU_STATE.NONE) {
        } else if (Data_Manager.Instance.state == MENU_STATE.RESULT) {
            ShareBestScore();
        } else {
            return;
        }

        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
    }

    /// <summary>
    /// The target address comes from the localized SHARE_04 text, so each language can point
    /// elsewhere.
    /// </summary>
    public void Button_MoreGame () {
        string linkURL = Lean.Localization.LeanLocalization.GetTranslation("SHARE_04").Text;
        Application.OpenURL(linkURL);
    }

    public void Button_Rating () {
        Application.OpenURL("http://www.google.com");
    }

    /// <summary>
    /// isSceneLoading blocks repeated presses until the next scene load. A Stage game still in
    /// progress banks its play time before leaving.
    /// </summary>
    public void Button_RetryAndAdView() {
        if ( Data_Manager.isSceneLoading )
        {
            return;
        }

        Data_Manager.isSceneLoading = true;

        if (MainSceneScript.mode == GameMode.Stage && !Data_Manager.Instance.isGameOver) {
            ScoreData scoreData = PlayerData.instance.GetScore(MainSceneScript.stageNum);
            long updatePlayTime = (long)(Time.time - Data_Manager.Instance.stageStartTime);
            scoreData.totalPlayTime = scoreData.totalPlayTime + updatePlayTime;
            PlayerData.instance.Save();
            Data_Manager.GA_Event_PlayTime(scoreData.totalPlayTime);
        }

        m_EventSystem.enabled = false;

        int totalPlayTime = PlayerPrefs.GetInt("TotalPlayTime", 0);
        bool isRemoveAds = PlayerPrefs.GetInt("RemoveAds", 0) == 1 ? true : false;
        // An interstitial shows only from the fifth play onward and then every third one: a
        // TotalPlayTime of 5, 8 or 11 passes and 6 or 7 does not. Ads are also skipped when
        // RemoveAds is 1 or nothing is loaded.
        bool isIntervalPlayTime = totalPlayTime > 4 && (totalPlayTime - 5) % 3 == 0;

        if (Ads_Manager.Instance().IsInterstitialLoaded() == true && isRemoveAds == false && isIntervalPlayTime) {
            // The close handler clears itself before reloading, so a later interstitial does not
            // call this retry again.
            Ads_Manager.Instance().OnInterstitialAdClose = () => {
                Ads_Manager.Instance().OnInterstitialAdClose = null;
                Button_Retry(true);

            };
            Ads_Manager.Instance().showResultAds();
        } else {
            Button_Retry();
        }
    }

    public void Button_Retry () {
        Button_Retry(false);
    }

    /// <summary>
    /// Classic retries drop the saved game so the reload starts fresh. isDirectGame tells the
    /// reloaded scene to go straight into play.
    /// </summary>
    public void Button_Retry(bool isAdView)
    {
        m_EventSystem.enabled = false;

        if (MainSceneScript.mode == GameMode.Classic) {
            Data_Manager.Instance.DeleteSaveData();
        }

        MainSceneScript.isDirectGame = true;
        UILoader.OpenReloadLevel(isAdView);
    }

    /// <summary>
    /// Opens from NONE or RESULT; every other state keeps the stats window closed.
    /// </summary>
    public void Button_Stats(bool Result = false) {
        if (Data_Manager.Instance.state != MENU_STATE.NONE) {
            if (Data_Manager.Instance.state == MENU_STATE.RESULT)
            {

            } else
            {
                return;
            }
        }

        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
        Data_Manager.Instance.Play_SFX(SFX.MOVE_SOUND);

        Data_Manager.Instance.state = MENU_STATE.STATS;
        m_Stats_Obj.SetActive(true);
    }

    public void Button_Next () {
        Button_Next(false);
    }

    /// <summary>
    /// Stops at the last stage: with stageNum + 1 equal to MAX_STAGE nothing happens. Otherwise the
    /// next stage reloads directly.
    /// </summary>
    public void Button_Next(bool isAdview)
    {
        if (MainSceneScript.stageNum + 1 >= Data_Manager.MAX_STAGE) {
            return;
        }

        m_EventSystem.enabled = false;

        MainSceneScript.stageNum++;
        MainSceneScript.isDirectGame = true;
        UILoader.OpenReloadLevel(isAdview);
    }

    /// <summary>
    /// Sets isDirectGame and the StageSelect mode before loading the menu.
    /// </summary>
    public void Button_MainMenuStage() {
        m_EventSystem.enabled = false;

        MainSceneScript.isDirectGame = true;
        MainSceneScript.mode = GameMode.StageSelect;
        UILoader.OpenMainMenu();
    }

    /// <summary>
    /// Same guard and play-time banking as Button_RetryAndAdView. Here an interstitial shows
    /// whenever one is loaded and ads are not removed, with no play-count interval.
    /// </summary>
    public void Button_MainMenuAndAdView() {
        if( Data_Manager.isSceneLoading )
        {
            return;
        }

        Data_Manager.isSceneLoading = true;

        if (MainSceneScript.mode == GameMode.Stage && !Data_Manager.Instance.isGameOver) {
            ScoreData scoreData = PlayerData.instance.GetScore(MainSceneScript.stageNum);
            long updatePlayTime = (long)(Time.time - Data_Manager.Instance.stageStartTime);
            scoreData.totalPlayTime = scoreData.totalPlayTime + updatePlayTime;
            PlayerData.instance.Save();
            Data_Manager.GA_Event_PlayTime(scoreData.totalPlayTime);
        }

        m_EventSystem.enabled = false;

        bool isRemoveAds = PlayerPrefs.GetInt("RemoveAds", 0) == 1 ? true : false;

        if (Ads_Manager.Instance().IsInterstitialLoaded() == true && isRemoveAds == false) {
            Ads_Manager.Instance().OnInterstitialAdClose = () => {
                Ads_Manager.Instance().OnInterstitialAdClose = null;
                Button_MainMenu(true);

            };
            Ads_Manager.Instance().showResultAds();
        } else {
            Button_MainMenu();
        }
    }

    public void Button_MainMenu () {
        Button_MainMenu(false);
    }

    /// <summary>
    /// A Classic game still in progress is saved so it can be resumed. The banner is hidden and the
    /// mode is set to StageSelect before the menu opens.
    /// </summary>
    public void Button_MainMenu(bool isAdView) {
        m_EventSystem.enabled = false;

        if (MainSceneScript.mode == GameMode.Classic && !Data_Manager.Instance.isGameOver) {
            Data_Manager.Instance.SaveGameData();
        }
        Ads_Manager.Instance().HideBannerView();

        MainSceneScript.isDirectGame = false;

        MainSceneScript.mode = GameMode.StageSelect;

        UILoader.OpenMainMenu(isAdView);
    }

    /// <summary>
    /// The same sprite goes to all three background renderers; idx must be a valid index into
    /// m_Backgrounds.
    /// </summary>
    public void ChangeBG (int idx) {
        m_BG_Left.sprite = m_BG_Right.sprite = m_BG_Center.sprite = m_Backgrounds[idx];
    }

    public void Button_Share_Stats () {
        ShareBestScore();
    }

    public void Button_Share_main () {
        ShareMain();
    }

    /// <summary>
    /// Builds a message from the localized SHARE_01 text and the SHARE_02 address. Android uses the
    /// share plugin with a fixed title, iPhone adds a screenshot, and other platforms share
    /// nothing.
    /// </summary>
    void ShareMain() {
        string shareURL = Lean.Localization.LeanLocalization.GetTranslation("SHARE_02").Text;
        string shareMsg = Lean.Localization.LeanLocalization.GetTranslation("SHARE_01").Text + "\n" + shareURL;

        if (Application.platform == RuntimePlatform.Android)
        {
            string shareTitle = "2048 BEAT";
            m_Share.CallShare(shareTitle, string.Empty, shareMsg);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            m_ShareiOS.ShareScreenshotWithText(shareMsg);
        }
    }

    /// <summary>
    /// The message starts with the saved HighScore (0 if none), then a fixed line and the localized
    /// address.
    /// </summary>
    void ShareBestScore () {
        string shareURL = Lean.Localization.LeanLocalization.GetTranslation("SHARE_02").Text;

        if (Application.platform == RuntimePlatform.Android)
        {
            string shareTitle = "Share Best Score";
            string shareMsg = PlayerPrefs.GetInt("HighScore", 0) + "\nBest My Score!!\n" + shareURL;
            m_Share.CallShare(shareTitle, string.Empty, shareMsg);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            string shareMsg = PlayerPrefs.GetInt("HighScore", 0) + "\nBest My Score!!\n" + shareURL;
            m_ShareiOS.ShareScreenshotWithText(shareMsg);
        }
    }

    /// <summary>
    /// Marks every stage up to MAX_STAGE with 3 stars, opens up to the last stage, saves and
    /// reloads the menu.
    /// </summary>
    public void Button_StageAllClear()
    {
        for (int i = 0; i < Data_Manager.MAX_STAGE; i++)
        {
            ScoreData scoreData = PlayerData.instance.GetScore(i);
            scoreData.star = 3;
        }
        PlayerData.instance.lastOpenLevel = Data_Manager.MAX_STAGE - 1;
        PlayerData.instance.Save();
        UILoader.OpenMainMenu();
    }

    /// <summary>
    /// Replaces the score list with an empty one and sets lastOpenLevel to -1 before
    /// UpdateLastOpenLevel recomputes it. It then saves and reloads the menu.
    /// </summary>
    public void Button_StageReset()
    {
        PlayerData.instance.scoreList = new List<ScoreData>();
        PlayerData.instance.lastOpenLevel = -1;
        PlayerData.instance.UpdateLastOpenLevel();
        PlayerData.instance.Save();
        UILoader.OpenMainMenu();
    }

    /// <summary>
    /// Adds a fixed 100000 coins with the gift sound.
    /// </summary>
    public void Button_Gold()
    {
        Data_Manager.Instance.AddCoin(100000);
        Data_Manager.Instance.Play_SFX(SFX.GIFT_SOUND);
    }

    /// <summary>
    /// Saves locally first so the cloud save gets the current data. Both callbacks are set before
    /// SaveGame, because either may be called as soon as it finishes.
    /// </summary>
    public void Button_GoogleSave() {
        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
        PlayerData.instance.Save();
        Data_Manager.Instance.ShowLoadingIndicator();

        Native_Manager.Instance.OnSaveWorkFail = () =>
        {
            Data_Manager.Instance.HideLoadingIndicator();
            m_BasicPopup.Open(Lean.Localization.LeanLocalization.GetTranslation("NET_01").Text, BasicPopupType.OK);
        };

        // On success, the cloud timestamp is stored as SAVETIME and the menu object is told to
        // refresh its displayed save time.
        Native_Manager.Instance.OnSaveWorkSuccess = (System.Byte[] data, GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game) =>
        {
            Data_Manager.Instance.HideLoadingIndicator();
            PlayerPrefs.SetString("SAVETIME", game.LastModifiedTimestamp.ToString());
            m_Menu_Obj.SendMessage("UpdateSaveTime");
            m_BasicPopup.Open(Lean.Localization.LeanLocalization.GetTranslation("SAVE_01").Text, BasicPopupType.OK);
        };

        Native_Manager.Instance.SaveGame();
    }

    /// <summary>
    /// PlayerData.instance is cleared before the scene reloads, so the loaded data is rebuilt from
    /// what SaveFromJson wrote. If parsing fails, the failure message replaces the success one and
    /// accepting only closes it.
    /// </summary>
    public void Button_GoogleLoad() {
        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
        m_BasicPopup.OnNo = () => 
        {
            m_BasicPopup.Close();
        };

        // Nothing loads until the player confirms. The confirm popup closes right after the
        // request is started, while the loading indicator stays up until a callback hides it.
        m_BasicPopup.OnYes = () => 
        {
            Data_Manager.Instance.ShowLoadingIndicator();

            Native_Manager.Instance.OnSaveWorkFail = () =>
            {
                Data_Manager.Instance.HideLoadingIndicator();
                m_BasicPopup.Open(Lean.Localization.LeanLocalization.GetTranslation("NET_01").Text, BasicPopupType.OK);
            };

            Native_Manager.Instance.OnSaveWorkSuccess = (System.Byte[] data, GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game) =>
            {
                Data_Manager.Instance.HideLoadingIndicator();
                // The accept handler is set before the success popup opens, so pressing OK reloads
                // the scene.
                m_BasicPopup.OnAccept = () => 
                {
                    PlayerData.instance = null;
                    SceneManager.LoadScene("New_UI");
                };

                m_BasicPopup.Open(Lean.Localization.LeanLocalization.GetTranslation("LOAD_02").Text, BasicPopupType.OK);

                try 
                {
                    PlayerData.SaveFromJson(System.Text.Encoding.UTF8.GetString(data));
                } catch (Exception) 
                {
                    Debug.Log("Load Fail");
                    // Clearing OnAccept makes the OK on the failure popup only close it, with no
                    // scene reload.
                    m_BasicPopup.OnAccept = null;
                    m_BasicPopup.Open(Lean.Localization.LeanLocalization.GetTranslation("NET_01").Text, BasicPopupType.OK);
                }
            };

            Native_Manager.Instance.LoadFromCloud();

            m_BasicPopup.Close();
        };
        m_BasicPopup.Open(Lean.Localization.LeanLocalization.GetTranslation("LOAD_01").Text, BasicPopupType.YES_NO);
    }

    /// <summary>
    /// Shows the localized CS_01 message in an OK popup whose accept handler just closes it.
    /// </summary>
    public void Button_Customer() {
        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
        m_BasicPopup.OnAccept = () =>
        {
            m_BasicPopup.Close();
        };
        m_BasicPopup.Open(Lean.Localization.LeanLocalization.GetTranslation("CS_01").Text, BasicPopupType.OK);
    }
}
