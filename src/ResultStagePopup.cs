/*
 * When the popup is enabled, it works out the stage result: play time, stars earned from score
 * thresholds and moves left. It then sends analytics events, bumps persistent counters and starts
 * coroutines that stop the music and play the clear animation. ClearAnimation saves the new best
 * star count and score to PlayerData and pays coins for total-star milestones before its first
 * yield. After that it steps through the star, flying-star and coin animators, each time waiting
 * for an animator "End" state. MoveReward lays out a nine-slot reward strip around the running
 * total. The three navigation buttons share the isSceneLoading guard and try, in order, a pending
 * rating popup, an interstitial ad, then the plain button action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ResultStagePopup : MonoBehaviour
{
    public TextMeshProUGUI m_score;
    public TextMeshProUGUI m_stage;
    public TextMeshProUGUI m_gold;
    public TextMeshProUGUI m_totalstar;
    public TextMeshProUGUI m_debugMoveLeft;

    public Image[] m_star;

    public Button nextBtn;
    public RatePopup m_Rate_Window;
    public Sound_Manager m_Sound_Manager;

    public Animator clearStarAnim1;
    public Animator clearStarAnim2;
    public Animator clearStarAnim3;
    public Animator bonusStarAnim;
    public Animator[] moveStarAnim;

    public Animator rewardCoin200Anim;
    public Animator rewardCoin1000Anim;

    public Image[] moveStar;
    public Image mainStar;
    public starFxController starController;

    public GameObject[] rewardIcons;
    public Image[] rewardStars;
    public Sprite sprReward200;
    public Sprite sprReward1000;

    Animator thisAnimator;
    /// <summary>
    /// Stars per reward milestone: a total that is a multiple of this pays rewardGold_10, or
    /// rewardGold_50 when it is also a multiple of 50.
    /// </summary>
    private int starInterval = 10;
    private bool isShowRatingWindow = false;
    /// <summary>
    /// Total stars before this clear, captured in OnEnable before ClearAnimation raises
    /// PlayerData.instance.totalStar; every strip and counter animation counts up from it.
    /// </summary>
    private int oldTotalStar = 0;
    /// <summary>
    /// Coins shown on the gold label; only the first-clear bonus part is credited through AddCoin,
    /// and RewardStar later adds to the display alone.
    /// </summary>
    private int getCoins;

    int rewardGold_10;
    int rewardGold_50;

    private void Awake()
    {
        thisAnimator = GetComponent<Animator>();

        // Milestone coin amounts, read once here and used both to pay in ClearAnimation and to
        // label icons in MoveReward.
        rewardGold_10 = Data_Manager.Instance.gameSettingDict["GOLD_STAR_10"];
        rewardGold_50 = Data_Manager.Instance.gameSettingDict["GOLD_STAR_50"];
    }

    private void OnEnable()
    {
        //player result data
        string diffString = string.Empty;
        // Maps stageLevel 0/1/2 to HARD/NORMAL/EASY for the moves-left label; any other value
        // leaves it empty.
        if(Data_Manager.Instance.stageLevel == 0)
        {
            diffString = "HARD";
        }
        else if(Data_Manager.Instance.stageLevel == 1)
        {
            diffString = "NORMAL";
        }
        else if(Data_Manager.Instance.stageLevel == 2)
        {
            diffString = "EASY";
        }

        var score = PlayerData.instance.GetScore(MainSceneScript.stageNum);

        // Whole seconds since the stage started, truncated by the cast, added to both the total
        // and clear play time of this stage's record.
        long clearTime = (long)(Time.time - Data_Manager.Instance.stageStartTime);

        score.totalPlayTime += clearTime;
        score.clearPlayTime += clearTime;

        score.clearCount++;

        Data_Manager.GA_Event_PlayTime(score.totalPlayTime);
        Data_Manager.GA_Event_ClearTime(clearTime, score.clearCount);

        // Moves left is this difficulty's move limit minus drags made; stageLevel must be a valid
        // index into moveLimitArray.
        int moveCount = (Data_Manager.Instance.m_StageData.moveLimitArray[Data_Manager.Instance.stageLevel] - Data_Manager.Instance.m_dragCount);

        int continueCount = Data_Manager.Instance.m_Continue_Count;

        m_debugMoveLeft.text = "남은이동수 : " + moveCount.ToString() + " : " + diffString;

        // Starts at 1, so a score under clearScore still earns one star; with thresholds
        // 1000/2000/3000 and score 2500, the star2 test matches and the result is 2.
        int nEarnStar = 1;

        if(Data_Manager.Instance.m_StageData.clearStar3 <= Data_Manager.Instance.m_Score) {
            nEarnStar = 3;
        } else if(Data_Manager.Instance.m_StageData.clearStar2 <= Data_Manager.Instance.m_Score) {
            nEarnStar = 2;
        } else if(Data_Manager.Instance.m_StageData.clearScore <= Data_Manager.Instance.m_Score) {
            nEarnStar = 1;
        }

        Data_Manager.GA_Event_Clear(nEarnStar, Data_Manager.Instance.m_Score, moveCount);
        Data_Manager.GA_Event_Continue();

        // Captured before ClearAnimation starts, since that coroutine raises totalStar before its
        // first yield.
        oldTotalStar = PlayerData.instance.totalStar;

        isShowRatingWindow = false;
        m_totalstar.text = "x " + PlayerData.instance.totalStar.ToString();

        MoveReward(0);

        // stageNum is zero-based, so this disables Next on the last stage.
        if(MainSceneScript.stageNum + 1 == Data_Manager.MAX_STAGE)
        {
            nextBtn.interactable = false;
        }

        PlayerPrefs.SetInt("BeatChangeGuideCount", PlayerPrefs.GetInt("BeatChangeGuideCount", 0) + 1);

        // Rate
        int stageClear = PlayerPrefs.GetInt("StageClear", 0);
        // Pre-incremented so the rating check further down already counts this clear.
        PlayerPrefs.SetInt("StageClear", ++stageClear);

        Data_Manager.Instance.Play_SFX(SFX.RESULT_SOUND);

        Data_Manager.Instance.state = MENU_STATE.RESULT;

        // Counts the score label up from 0 to the final score over 2.5 s with an ease in-out
        // curve.
        LeanTween.value(0,Data_Manager.Instance.m_Score, 2.5f)
            .setEase(LeanTweenType.easeInOutQuad)
            .setOnUpdate((float v) => {
                m_score.text = ((int)v).ToString();
            });

        getCoins = 0;
        m_gold.text = "" + getCoins;
        // getCoins is still 0 here, so this credits nothing; the first-clear bonus is credited in
        // ClearAnimation.
        if(Data_Manager.Instance.isLoadGameResultOn == false)
        {
            Data_Manager.Instance.AddCoin(getCoins);
        }

        m_stage.text = "" + Lean.Localization.LeanLocalization.GetTranslation("COMMON_04").Text + " " +(MainSceneScript.stageNum + 1);
        
        // StartCoroutine runs each coroutine up to its first yield at once, so ClearAnimation's
        // saving and coin crediting finish before OnEnable continues.
        StartCoroutine(StopMusic());
        StartCoroutine(ClearAnimation(nEarnStar));

        // Rating is offered on every tenth clear unless it was completed or ignored three or more
        // times; the flag is used up by ShowRating on the next navigation press.
        if(stageClear % 10 == 0 && PlayerPrefs.GetInt("RateComplete", 0) == 0
            && PlayerPrefs.GetInt("RateIgnore", 0) < 3  && stageClear > 0)
        {
            isShowRatingWindow = true;
        }
        Native_Manager.Instance.ReportBestStage(MainSceneScript.stageNum + 1);
    }

    IEnumerator StopMusic()
    {
        yield return new WaitForSeconds(0.5f);
        m_Sound_Manager.StopAllMusic();
        // After 0.5 s, stops all music and puts every board panel into its smile state.
        int pCount = Data_Manager.Instance.m_BlockCreate_Manager.m_Panel_List.Count;
        for(int i=0; i<pCount; ++i)
        {
            Data_Manager.Instance.m_BlockCreate_Manager.m_Panel_List[i].StopAnimation();
            Data_Manager.Instance.m_BlockCreate_Manager.m_Panel_List[i].SetEmotionSmile();
        }
    }

    IEnumerator ClearAnimation(int star)
    {
        var score = PlayerData.instance.GetScore(MainSceneScript.stageNum);
        // A stage with no stars yet counts as a first clear and earns 10 coins.
        if(score.star == 0)
        {
            getCoins += 10;
            m_gold.text = "" + getCoins;
        }

        int oldStar = score.star;
        // Only improvement raises totalStar: best 1 star and now 3 adds 2, while replaying at the
        // same or a lower star count adds nothing.
        if (star > score.star)
        {
            PlayerData.instance.totalStar += star - score.star;
        }
        score.star = Mathf.Max(star, score.star);
        score.score = Mathf.Max(Data_Manager.Instance.m_Score, score.score);

        // Pays milestone coins for each newly gained total star; going from 48 to 51 checks 49, 50
        // and 51 and pays rewardGold_50 once, for 50.
        for(int starCount = oldTotalStar + 1; starCount <= PlayerData.instance.totalStar; ++starCount)
        {
            if (starCount % starInterval == 0 && starCount > 0) {
                int getGold = (starCount % 50 == 0) ? rewardGold_50 : rewardGold_10;
                Data_Manager.Instance.AddCoin(getGold);
                Debug.Log(starCount + " 획득 : " + getGold);
            }
        }

        // Coins are credited and progress saved before the first yield, so they are stored even if
        // the popup is disabled mid-animation and the coroutine stops.
        Data_Manager.Instance.AddCoin(getCoins);
        PlayerData.instance.Save();
        PlayerData.instance.UpdateLastOpenLevel();

        {
            // Waits until the popup's own Animator reaches its End state on layer 0 before the
            // star effects start.
            yield return new WaitUntil(() => thisAnimator.GetCurrentAnimatorStateInfo(0).IsName("End"));
            bonusStarAnim.gameObject.SetActive(true);

            // Star triggers fire one at a time, each followed by a frame and 0.4 s so each
            // animator picks up its trigger in turn.
            if (star > 0)
            {
                clearStarAnim1.SetTrigger("star" + (1));
                yield return null;
                yield return new WaitForSeconds(0.4f);
            }

            if (star > 1)
            {
                clearStarAnim2.SetTrigger("star" + (2));
                yield return null;
                yield return new WaitForSeconds(0.4f);
            }

            if (star > 2)
            {
                clearStarAnim3.SetTrigger("star" + (3));
                yield return null;
                yield return new WaitForSeconds(0.4f);
            }

            // Only stars above the previous best fly to the total. Each one moves up, bumps the
            // total label counting from oldTotalStar, plays the stack sound and runs a coin reward
            // if that total is a milestone.
            if(oldStar < star)
            {
                int bonusStar = star - oldStar;
                if(bonusStar > 0)
                {
                    yield return StartCoroutine(MoveStarToTop(oldStar + 1));
                    m_totalstar.text = "x " + (oldTotalStar + 1);
                    Data_Manager.Instance.Play_SFX(SFX.STACK_STAR);
                    yield return StartCoroutine(RewardStar(oldTotalStar + 1));

                }

                if(bonusStar > 1)
                {
                    // Before the second and third bonus stars, the main star is reset to white and
                    // the bonus star moves left, while MoveReward shifts the strip by the stars
                    // already added and hides slot 4.
                    mainStar.color = Color.white;
                    yield return StartCoroutine(MoveStartToLeft(0));
                    MoveReward(0, true);

                    yield return StartCoroutine(MoveStarToTop(oldStar + 2));
                    m_totalstar.text = "x " + (oldTotalStar + 2);
                    Data_Manager.Instance.Play_SFX(SFX.STACK_STAR);
                    yield return StartCoroutine(RewardStar(oldTotalStar + 2));

                }

                if(bonusStar > 2)
                {
                    mainStar.color = Color.white;
                    MoveReward(1, true);
                    yield return StartCoroutine(MoveStartToLeft(1));
                    MoveReward(1, true);

                    yield return StartCoroutine(MoveStarToTop(oldStar + 3));
                    m_totalstar.text = "x " + (oldTotalStar + 3);
                    Data_Manager.Instance.Play_SFX(SFX.STACK_STAR);
                    yield return StartCoroutine(RewardStar(oldTotalStar + 3));
                }
            }

        }

        yield return null;
    }

    /// <summary>
    /// Slot i of the strip stands for star number curStar - 3 + i. An icon shows only past the
    /// current star (i ≥ 4) and only on a positive multiple of 10. For example, curStar 27 maps the
    /// slots to 24..32, so only slot 6 (star 30) shows, with the 200 sprite and rewardGold_10 text.
    /// </summary>
    private void MoveReward(int addStar, bool mainRewardOff = false)
    {
        int curStar = oldTotalStar + addStar;
        for(int i=0;i<9;i++)
        {
            if((curStar - 3 + i) % starInterval == 0 && (curStar - 3 + i) > 0 && (curStar - 3 + i) > curStar)
            {
                rewardIcons[i].SetActive(true);

                if((curStar - 3 + i) % 50 == 0)
                {
                    rewardIcons[i].GetComponent<Image>().sprite = sprReward1000;
                    rewardIcons[i].GetComponent<RectTransform>().sizeDelta = new Vector2(66f, 47f);
                    rewardIcons[i].GetComponentInChildren<Text>().text = rewardGold_50.ToString();
                }
                else
                {
                    rewardIcons[i].GetComponent<Image>().sprite = sprReward200;
                    rewardIcons[i].GetComponent<RectTransform>().sizeDelta = new Vector2(57f, 43f);
                    rewardIcons[i].GetComponentInChildren<Text>().text = rewardGold_10.ToString();
                }
            }
            else
            {
                rewardIcons[i].SetActive(false);
            }

            // The star marker for slot i shows only when curStar - 4 + i is not negative, so near
            // a zero total the leftmost markers stay hidden.
            if(curStar - 4 + i >= 0)
            {
                rewardStars[i].enabled = true;
            }
            else
            {
                rewardStars[i].enabled = false;
            }

        }

        // Slot 4 stands for star curStar + 1 and is hidden while a bonus star is moving in.
        if(mainRewardOff)
        {
            rewardIcons[4].SetActive(false);
        }
    }

    IEnumerator MoveStartToLeft(int idx)
    {
        // Triggers the bonus star's move and hides moveStar[idx], then waits a frame plus 0.2 s.
        bonusStarAnim.SetTrigger("move");

        moveStar[idx].enabled = false;
        yield return null;
        yield return new WaitForSeconds(0.2f);
    }

    IEnumerator MoveStarToTop(int idx)
    {
        // idx is one-based (1..3), matching the triggers move1..move3, so the arrays are indexed
        // with idx - 1.
        moveStar[idx - 1].enabled = true;
        moveStarAnim[idx - 1].SetTrigger("move" + (idx));

        yield return null;
        yield return new WaitUntil(()=>moveStarAnim[idx - 1].GetCurrentAnimatorStateInfo(0).IsName("End"));
    }

    IEnumerator RewardStar(int curTotalStar)
    {
        // Only milestone totals pay; icons 4 and 5 are hidden before the coin animation plays.
        if(curTotalStar % starInterval == 0)
        {
            rewardIcons[5].SetActive(false);
            rewardIcons[4].SetActive(false);

            if(curTotalStar % 50 == 0)
            {
                rewardCoin1000Anim.SetTrigger("move");
                yield return null;

                yield return new WaitUntil(() => rewardCoin1000Anim.GetCurrentAnimatorStateInfo(0).IsName("End"));
                Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.STARGOLDBONUS, m_gold.transform.position, Quaternion.identity, BlockCreate_Manager.m_EffectRoot);

            }
            else
            {
                rewardCoin200Anim.SetTrigger("move");
                yield return null;
                yield return new WaitUntil(() => rewardCoin200Anim.GetCurrentAnimatorStateInfo(0).IsName("End"));
                Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.STARGOLDBONUS, m_gold.transform.position, Quaternion.identity, BlockCreate_Manager.m_EffectRoot);
            }

            // Adds a fixed 200 or 1000 to the displayed coins only; the real credit with
            // rewardGold_10 or rewardGold_50 already happened in ClearAnimation's milestone loop.
            getCoins += (curTotalStar % 50 == 0) ? 1000 : 200;
            m_gold.text = "" + getCoins;
            Data_Manager.Instance.Play_SFX(SFX.GIFT_SOUND);
        }
    }

    /// <summary>
    /// Counts up by 21 every 0.01 s and then writes the exact score, because the step can
    /// overshoot: a score of 50 shows 21, 42, 63, then 50.
    /// </summary>
    IEnumerator ScoreAnimation(int score)
    {
        int currentScore = 0;

        while (currentScore < score)
        {
            currentScore += 21;
            m_score.text = "" + currentScore;

            yield return new WaitForSeconds(0.01f);
        }

        m_score.text = "" + score;
    }

    public void GotoMain()
    {
        // A second press while a scene load is pending is ignored.
        if (Data_Manager.isSceneLoading)
            return;
        Data_Manager.isSceneLoading = true;

        bool isRemoveAd = (PlayerPrefs.GetInt("RemoveAds", 0) == 1);

        // The rating popup takes priority and gets Button_MainMenu as its onComplete; the loading
        // flag is cleared because no scene load starts here.
        if(ShowRating(Data_Manager.Instance.m_Button_Manager.Button_MainMenu))
        {
            gameObject.SetActive(false);
            Data_Manager.isSceneLoading = false;
            return;
        }
        else if (Ads_Manager.Instance().IsInterstitialLoaded() && isRemoveAd == false)
        {
            // The close handler clears itself before navigating with true, so it runs once; for
            // Main, an ad shows whenever one is loaded and ads are not removed, with no play-time
            // check.
            Ads_Manager.Instance().OnInterstitialAdClose = () => {
                Ads_Manager.Instance().OnInterstitialAdClose = null;
                Data_Manager.Instance.m_Button_Manager.Button_MainMenu(true);
            };

            Ads_Manager.Instance().showResultAds();
        }
        else
        {
            Data_Manager.Instance.m_Button_Manager.Button_MainMenu();
        }
    }

    public void GotoNext()
    {
        if (Data_Manager.isSceneLoading)
            return;
        Data_Manager.isSceneLoading = true;

        int TotalTime = PlayerPrefs.GetInt("TotalPlayTime", 0);
        bool isRemoveAd = (PlayerPrefs.GetInt("RemoveAds", 0) == 1);

        // An ad is due only when TotalPlayTime is 5, 8, 11 and so on: at least 5, and 5 plus a
        // multiple of 3.
        bool isAdTime = TotalTime > 4 && (TotalTime - 5) % 3 == 0;

        if (ShowRating(Data_Manager.Instance.m_Button_Manager.Button_Next))
        {
            Data_Manager.isSceneLoading = false;
            gameObject.SetActive(false);

            return;
        }
        else if (isAdTime &&
            Ads_Manager.Instance().IsInterstitialLoaded() &&
            isRemoveAd == false)
        {
            Ads_Manager.Instance().OnInterstitialAdClose = () => {
                Ads_Manager.Instance().OnInterstitialAdClose = null;
                Data_Manager.Instance.m_Button_Manager.Button_Next(true);
            };

            Ads_Manager.Instance().showResultAds();
        }
        else
        {
            Data_Manager.Instance.m_Button_Manager.Button_Next();
        }
    }

    public void GotoRetry()
    {
        if (Data_Manager.isSceneLoading)
            return;
        Data_Manager.isSceneLoading = true;

        int TotalTime = PlayerPrefs.GetInt("TotalPlayTime", 0);
        bool isRemoveAd = (PlayerPrefs.GetInt("RemoveAds", 0) == 1);

        // Same ad cadence as GotoNext: TotalPlayTime 5, 8, 11 and so on.
        bool isAdTime = TotalTime > 4 && (TotalTime - 5) % 3 == 0; 

        if (ShowRating(Data_Manager.Instance.m_Button_Manager.Button_Retry))
        {
            Data_Manager.isSceneLoading = false;
            gameObject.SetActive(false);

            return;
        }
        else if (isAdTime &&
            Ads_Manager.Instance().IsInterstitialLoaded() &&
            isRemoveAd == false)
        {
            Ads_Manager.Instance().OnInterstitialAdClose = () => {
                Ads_Manager.Instance().OnInterstitialAdClose = null;
                Data_Manager.Instance.m_Button_Manager.Button_Retry(true);
            };

            Ads_Manager.Instance().showResultAds();
        }
        else
        {
            Data_Manager.Instance.m_Button_Manager.Button_Retry();
        }
    }

    /// <summary>
    /// If a rating is pending, hands complete to the rate window, clears the flag and opens the
    /// window, returning true so the caller stops there.
    /// </summary>
    public bool ShowRating(System.Action<bool> complete)
    {
        if(isShowRatingWindow == true)
        {
            m_Rate_Window.onComplete = complete;
            isShowRatingWindow = false;
            m_Rate_Window.gameObject.SetActive(true);

            return true;
        }

        return false;
    }
}
