/*
 * Shows a message popup with either one accept button or a yes/no pair, and routes each button and
 * the back key to a callback set by the caller. When a callback is null, the popup closes itself
 * instead. The callbacks persist across Open calls. Only a Close that runs after the closer's
 * animation has ended clears them.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BasicPopup : MonoBehaviour
{

    public PopupClose popupCloser;

    public Button btnAccept;
    public Button btnYes;
    public Button btnNo;

    public TextMeshProUGUI msgbox;

    /// <summary>
    /// Any callback left null makes its button close the popup instead.
    /// </summary>
    public Action OnAccept;
    public Action OnYes;
    public Action OnNo;

    private BasicPopupType currentPopupType;

    private GameObject thisGameObject;
    //==============================================
    void Awake()
    {
        // The listeners are added once, and each null check runs at click time, so callbacks
        // assigned after Awake are still picked up.
        btnAccept.onClick.AddListener(() => {
            if (OnAccept != null) OnAccept();
            else Close();
        });

        btnYes.onClick.AddListener(() => {
            if (OnYes != null) OnYes();
            else Close();
        });

        btnNo.onClick.AddListener(() => {
            if (OnNo != null) OnNo();
            else Close();
        });
    }
    //==============================================
    public void Open(string msg, BasicPopupType popupType = BasicPopupType.OK)
    {
        this.gameObject.SetActive(true);
        msgbox.text = msg;
        currentPopupType = popupType;

        // Any type other than OK shows the yes/no pair.
        if (popupType == BasicPopupType.OK)
        {
            btnAccept.gameObject.SetActive(true);
            btnYes.gameObject.SetActive(false);
            btnNo.gameObject.SetActive(false);
        }
        else
        {
            btnAccept.gameObject.SetActive(false);
            btnYes.gameObject.SetActive(true);
            btnNo.gameObject.SetActive(true);
        }
    }
    //==============================================
    public void Close()
    {
        // While the closer's animation is still running, the call does nothing and all three
        // callbacks stay set.
        if (popupCloser.IsAnimatorEnd)
        {
            OnAccept = null;
            OnYes = null;
            OnNo = null;

            popupCloser.Close();
        }
    }

    /// <summary>
    /// The back key acts as accept for OK popups and as No otherwise, with the same close fallback.
    /// </summary>
    public void PressBackButton()
    {
        if (currentPopupType == BasicPopupType.OK)
        {
            if (OnAccept != null) OnAccept();
            else Close();
        }
        else
        {
            if (OnNo != null) OnNo();
            else Close();
        }
    }
}
