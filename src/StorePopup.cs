/*
 * Hides the remove-ads button once the RemoveAds pref is set. Each purchase method registers a
 * completion handler on InApp_Manager and then starts buying its product. Coin packs close the
 * popup with a coin sound when done, while the remove-ads purchase refreshes the button instead.
 */
using UnityEngine;

public class StorePopup : MonoBehaviour
{
    public GameObject removeBtn;

    private void OnEnable()
    {
        UpdateBtn();    
    }

    public void UpdateBtn()
    {
        int removeAd = PlayerPrefs.GetInt("RemoveAds", 0);

        removeBtn.SetActive(removeAd == 0);
    }

    public void OnComplete()
    {
        Data_Manager.Instance.Play_SFX(SFX.COIN_SOUND);
        PopupHelper.Close();
    }

    public void Purchase2500()
    {
        // OnComplete is a static slot shared by all purchases, so it is assigned before every
        // BuyProductID, replacing any handler an earlier purchase left.
        InApp_Manager.OnComplete = OnComplete;
        InApp_Manager.Instance.BuyProductID(INAPPITEM.ITEM_2500);
    }

    public void Purchase7000()
    {
        InApp_Manager.OnComplete = OnComplete;
        InApp_Manager.Instance.BuyProductID(INAPPITEM.ITEM_7000);
    }

    public void Purchase20000()
    {
        InApp_Manager.OnComplete = OnComplete;
        InApp_Manager.Instance.BuyProductID(INAPPITEM.ITEM_20000);
    }

    public void Purchase50000()
    {
        InApp_Manager.OnComplete = OnComplete;
        InApp_Manager.Instance.BuyProductID(INAPPITEM.ITEM_50000);
    }

    public void Purchase300000()
    {
        InApp_Manager.OnComplete = OnComplete;
        InApp_Manager.Instance.BuyProductID(INAPPITEM.ITEM_300000);
    }

    public void RemoveAds()
    {
        // On completion, this re-reads RemoveAds so the button hides instead of the popup closing.
        InApp_Manager.OnComplete = UpdateBtn; 
        InApp_Manager.Instance.BuyProductID(INAPPITEM.REMOVE_ADS);
    }
}
