/*
 * Shows defaultNum each time it is enabled and passes clicks on to OnClick, which may be unset.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

// A character in the UI, shown by its number.
public class UICharacter : MonoBehaviour, IPointerClickHandler
{
    public int defaultNum;
    public TextMeshProUGUI m_NumText;

    public Action OnClick;

    void OnEnable()
    {
        m_NumText.text = defaultNum.ToString();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClick != null)
        {
            OnClick();
        }
    }

    /// <summary>
    /// Toggles the whole object, so OnEnable sets the number again when it is shown.
    /// </summary>
    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }
}
