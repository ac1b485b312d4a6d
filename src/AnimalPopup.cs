using Lean.Localization;
using TMPro;
using UnityEngine;

// The description window of a character in the stats.
public class AnimalPopup : MonoBehaviour
{
    public TextMeshProUGUI m_NumText;
    public TextMeshProUGUI m_DescText;

    public void SetCharacter(int blockNum, int index)
    {
        m_NumText.text = blockNum.ToString();
        m_DescText.text = LeanLocalization.GetTranslationText("ANIMAL_" + blockNum);
        gameObject.SetActive(true);
    }
}
