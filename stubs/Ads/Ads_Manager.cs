// Stand-in for the project's ad wrapper (Ads_Manager) over the ad network: an ad is always ready and ends at once.
using System;
using UnityEngine;

public class Ads_Manager
{
    static Ads_Manager s_Instance;

    public Action OnRewardVideoSucess;
    public Action OnInterstitialAdClose;

    // For tests: how many reward videos were shown.
    public int m_RewardVideoCount;

    static Ads_Manager()
    {
        Engine.OnReset += () => s_Instance = null;
    }

    public static Ads_Manager Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = new Ads_Manager();
        }
        return s_Instance;
    }

    public bool IsRewardVideoLoaded()
    {
        return true;
    }

    public bool IsInterstitialLoaded()
    {
        return true;
    }

    public void ShowVideoAds()
    {
        m_RewardVideoCount++;
        OnRewardVideoSucess?.Invoke();
    }

    public void showResultAds()
    {
        OnInterstitialAdClose?.Invoke();
    }

    public void RequestInterstitial()
    {
    }

    public void RequestBanner()
    {
    }

    public void ShowBannerView()
    {
    }

    public void HideBannerView()
    {
    }
}
