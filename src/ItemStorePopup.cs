/*
 * Shows one item for sale. SetItem records the item type, shows its icon, name and price (read
 * from gameSettingDict), and refreshes the coin label. Button_Buy later uses the stored type to
 * charge coins, grant one item, update the matching top bar and close the popup.
 */
using TMPro;
using UnityEngine;

// Sells one item for coins; the coins are shown by Data_Manager.m_Label_ItemStoreCoin.
public class ItemStorePopup : MonoBehaviour
{
    public TextMeshProUGUI m_ItemName;
    public TextMeshProUGUI m_Price;
    public GameObject[] m_ItemIcons = new GameObject[5];

    // By item index: 0 shuffle, 1 remove 2s, 2 remove 4s, 3 add moves, 4 hammer.
    static readonly string[] m_ItemNames = { "SHUFFLE", "DELETE 2", "DELETE 4", "ADD MOVE", "HAMMER" };
    /// <summary>
    /// Runs in parallel with m_ItemNames. A key missing from gameSettingDict makes the lookup
    /// throw.
    /// </summary>
    static readonly string[] m_PriceKeys = { "GOLD_ITEM_SHUFFLE", "GOLD_ITEM_DEL_2", "GOLD_ITEM_DEL_4", "GOLD_ITEM_ADD_MOVE", "GOLD_ITEM_HAMMER" };

    /// <summary>
    /// Set by SetItem and read by Button_Buy, so SetItem must run before the buy button is used.
    /// </summary>
    int m_Type;

    /// <summary>
    /// type must be 0..4 to index the name and key arrays. For example, type 3 activates only icon
    /// 3, shows "ADD MOVE", and takes its price from GOLD_ITEM_ADD_MOVE.
    /// </summary>
    public void SetItem(int type)
    {
        m_Type = type;
        for (int i = 0; i < m_ItemIcons.Length; i++)
        {
            m_ItemIcons[i].SetActive(i == type);
        }
        m_ItemName.text = m_ItemNames[type];
        m_Price.text = Data_Manager.Instance.gameSettingDict[m_PriceKeys[type]].ToString();
        Data_Manager.Instance.m_Label_ItemStoreCoin.text = Data_Manager.Instance.m_Coin.ToString();
    }

    // Too few coins opens the coin store over this one.
    public void Button_Buy()
    {
        int price = Data_Manager.Instance.gameSettingDict[m_PriceKeys[m_Type]];
        if (!Data_Manager.Instance.CheckCoin(price))
        {
            Data_Manager.Instance.ShowStorePopup();
            return;
        }

        // Coins are deducted before the item is granted and counted.
        Data_Manager.Instance.UseCoin(price);
        PlayerData.instance.AddItem(m_Type, 1);
        // Any mode other than Classic, including StageSelect, updates the stage top bar.
        if (MainSceneScript.mode == GameMode.Classic)
        {
            Data_Manager.Instance.m_TopInfo_Classic.ItemCountUpdate(m_Type);
        }
        else
        {
            Data_Manager.Instance.m_TopInfo_Stage.ItemCountUpdate(m_Type);
        }
        Data_Manager.Instance.Play_SFX(SFX.COIN_SOUND);
        Data_Manager.Instance.m_Button_Manager.PopupClose(gameObject);
    }
}
