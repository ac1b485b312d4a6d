/*
 * Shows collection stats: the stored high score and, for each of the 12 block tiers, whether it
 * has been collected and what share of its hiddenCellTable target it has reached, capped at 100%.
 * Clicking a cell passes that tier's block number to the description popup.
 */
using UnityEngine;
using TMPro;

public class StatsPopup : MonoBehaviour
{
    public GameObject m_DescWindow;
    public AnimalPopup m_DescScript;
    public TextMeshProUGUI m_HighScore_Label;
    public UICharacter[] CellObjects;
    public GameObject[] CellCountObjects;
    public TextMeshProUGUI[] CellCountTexts;
    public TextMeshProUGUI m_Score;
    public Transform Cell_Parent;

    void Start()
    {

        // Assumes CellObjects, CellCountObjects and CellCountTexts each have at least 12 entries.
        for (int i = 0; i < 12; i++)
        {
            // Each lambda captures its own copy; capturing i itself would give every cell the
            // loop's final value, 12.
            int idx = i;
            CellObjects[i].OnClick = () => { Cell_Click(idx); };
        }
    }

    void CellOnOff(int index, bool isOn)
    {
        CellObjects[index].SetActive(isOn);
        CellCountObjects[index].SetActive(isOn);
    }

    private void OnEnable()
    {
        PlayerPrefs.SetInt("ExistFirstGetCell", 0);

        m_HighScore_Label.text = "" + PlayerPrefs.GetInt("HighScore", 0);
        for (int i = 0; i < 12; ++i)
        {
            if (Data_Manager.Instance.m_GetNumCell[i] == 0)
            {
                CellOnOff(i, false);
            }
            else
            {
                CellOnOff(i, true);
                // Collected count over the tier's table value as a percentage; 30 of 40 gives 75,
                // and the int cast truncates, so 99.9 shows as 99.
                float percent = ((float)Data_Manager.Instance.m_GetNumCell[i] / (float)Data_Manager.Instance.gamedata.hiddenCellTable[i]) * 100f;
                percent = Mathf.Min(percent, 100f);
                CellCountTexts[i].text = ((int)percent) + "%";
            }
        }
    }

    public void Cell_Click(int idx)
    {
        m_DescScript.SetCharacter(returnBlockNum(idx), idx);
        Data_Manager.Instance.Play_SFX(SFX.BUTTON_SOUND);
    }

    /// <summary>
    /// Maps index to 2^(index + 1): 0 gives 2 and 11 gives 4096; any other index returns 0.
    /// </summary>
    private int returnBlockNum(int index)
    {
        int Block_Num = 0;
        switch (index)
        {
            case 0:
                Block_Num = 2;
                break;
            case 1:
                Block_Num = 4;
                break;
            case 2:
                Block_Num = 8;
                break;
            case 3:
                Block_Num = 16;
                break;
            case 4:
                Block_Num = 32;
                break;

            case 5:
                Block_Num = 64;
                break;
            case 6:
                Block_Num = 128;
                break;
            case 7:
                Block_Num = 256;
                break;
            case 8:
                Block_Num = 512;
                break;
            case 9:
                Block_Num = 1024;
                break;
            case 10:
                Block_Num = 2048;
                break;
            case 11:
                Block_Num = 4096;
                break;
        }

        return Block_Num;
    }
}
