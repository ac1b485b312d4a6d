/*
 * Shows the seven-day login reward ladder and pays the current day's gold. OnEnable builds the
 * amounts from the GOLD_DAILY setting and marks the current and next day. GetButton advances the
 * day, stamps today's date, adds the coin and closes. GetButton and Close both do nothing unless
 * the animator is in End. CloseTransition deactivates the object once the close animation has
 * finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DailyRewardPopup : MonoBehaviour
{
    public TextMeshProUGUI day7;
    public TextMeshProUGUI dayNormal;
    public UIDailyItem[] dailyItems;

    int[] getCoinNumArray;

    Animator animator;

    int getGold = 0;

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        var dailyGold = Data_Manager.Instance.gameSettingDict["GOLD_DAILY"];
        // Day n pays n times GOLD_DAILY, so a setting of 10 pays 10 through 70.
        getCoinNumArray = new int[7] { dailyGold, dailyGold*2, dailyGold*3, dailyGold * 4, dailyGold * 5, dailyGold * 6, dailyGold * 7 };

        Data_Manager.Instance.state = MENU_STATE.DAILY_REWARD;
        for (int i = 0; i < 7; i++)
        {
            // dailyRewardTime is the zero-based day to claim and the day after it is flagged as
            // next; on day 6 no item is next.
            var isCurrentDay = PlayerData.instance.dailyRewardTime == i ? true : false;
            var isNextDay = PlayerData.instance.dailyRewardTime + 1 == i ? true : false;
            var currentCoin = getCoinNumArray[i];

            dailyItems[i].SetItem(i + 1, currentCoin, isCurrentDay, isNextDay);

            if (isCurrentDay)
            {
                getGold = currentCoin;
            }
        }

        // The last of the seven days uses its own header text.
        if(PlayerData.instance.dailyRewardTime == 6)
        {
            day7.enabled = true;
            dayNormal.enabled = false;
        }
        else
        {
            day7.enabled = false;
            dayNormal.enabled = true;
        }
    }

    public void GetButton()
    {
        // Ignored while an animation is running, as Close is, so the reward is claimed once.
        if (IsPlaying)
        {
            return;
        }

        // Wraps after the seventh day, so 6 becomes 0.
        PlayerData.instance.dailyRewardTime = (PlayerData.instance.dailyRewardTime + 1) % 7;
        // Stored as the binary form of today's date, which has no time of day.
        PlayerData.instance.lastDailyRewardDate = DateTime.Today.ToBinary();

        Data_Manager.Instance.AddCoin(getGold);
        
        Data_Manager.Instance.state = MENU_STATE.NONE;

        Close();

        Data_Manager.Instance.Play_SFX(SFX.GIFT_SOUND);
    }

    public void Close()
    {
        // Ignored while an animation is running.
        if (!IsPlaying)
        {
            for (int i = 0; i < 7; i++)
            {
                dailyItems[i].Close();
            }

            Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);

            animator.SetTrigger("close");

            StartCoroutine(CloseTransition());
        }
    }

    /// <summary>
    /// The first two frames let the close trigger move the animator out of End; the loop then waits
    /// for End again before deactivating.
    /// </summary>
    private IEnumerator CloseTransition()
    {
        yield return 0;
        yield return 0;
        while (IsPlaying)
        {
            yield return 0;
        }
        yield return 0;
        gameObject.SetActive(false);
    }

    public bool IsPlaying
    {
        get
        {
            return !(animator.GetCurrentAnimatorStateInfo(0).IsName("End") == true);
        }
    }
}
