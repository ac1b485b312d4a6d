using System;
using UnityEngine;

// Asks for a rating after a stage clear; either choice goes on to the navigation asked for.
public class RatePopup : MonoBehaviour
{
    public Action<bool> onComplete;

    public void Button_Rate()
    {
        PlayerPrefs.SetInt("RateComplete", 1);
        Close();
    }

    public void Button_Later()
    {
        PlayerPrefs.SetInt("RateIgnore", PlayerPrefs.GetInt("RateIgnore", 0) + 1);
        Close();
    }

    void Close()
    {
        gameObject.SetActive(false);
        onComplete(false);
    }
}
