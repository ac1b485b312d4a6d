using UnityEngine;

// The popups are siblings under one parent (the store's); the last active one is drawn on top.
public static class PopupHelper
{
    public static void Close()
    {
        Transform root = Data_Manager.Instance.m_StorePopup.transform.parent;
        for (int i = root.childCount - 1; i >= 0; i--)
        {
            GameObject popup = root.GetChild(i).gameObject;
            if (popup.activeSelf)
            {
                Data_Manager.Instance.m_Button_Manager.PopupClose(popup);
                return;
            }
        }
    }
}
