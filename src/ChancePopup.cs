/*
 * Fills the continue-offer popup: it picks the fail and bonus texts by the cause of the loss and
 * alternates the continue icon between gold and ad video.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChancePopup : MonoBehaviour
{
    public Button btnGiveUp;
    public Button btnContinue;

    public GameObject iconGold;
    public GameObject iconAdVideo;
    public TextMeshProUGUI bonusText;
    public TextMeshProUGUI failText;

    void OnEnable()
    {
        SetBonusText();
        var continueCount = Data_Manager.Instance.m_Continue_Count;
        // Adding 11 flips the parity, so an even count shows gold and an odd one the ad icon. For
        // example, a count of 0 gives 11, which is odd, so gold shows.
        if ((continueCount + 11) % 2 == 0)
        {
            iconGold.SetActive(false);
            iconAdVideo.SetActive(true);
        }
        else
        {
            iconGold.SetActive(true);
            iconAdVideo.SetActive(false);
        }
    }

    public void SetBonusText()
    {
        // Causes are checked in this order, so a time-bomb loss wins over a full board, and a full
        // board wins over running out of moves. If none holds, both texts keep their previous
        // values.
        if (Data_Manager.Instance.m_isTimeBombOver)
        {
            failText.text = LeanLocalization.GetTranslationText("CHANCE_09");
            bonusText.text = LeanLocalization.GetTranslationText("CHANCE_10");

        }
        else if (Data_Manager.Instance.m_BlockCreate_Manager.isStageCellFull)
        {
            failText.text = LeanLocalization.GetTranslationText("CHANCE_02");
            bonusText.text = LeanLocalization.GetTranslationText("CHANCE_06");
        }
        else if (Data_Manager.Instance.m_isMoveOver)
        {
            failText.text = LeanLocalization.GetTranslationText("CHANCE_01");
            bonusText.text = LeanLocalization.GetTranslationText("CHANCE_05");
        }
    }
}
