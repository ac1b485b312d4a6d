using TMPro;
using UnityEngine;

// The top bar of a Classic game: score, best, the score-add labels and the item counts.
public class UIClassicInfo : MonoBehaviour
{
    public TextMeshProUGUI score;
    public TextMeshProUGUI highScore;
    public TextMeshProUGUI m_ScoreAddAnimation;
    public Animator m_ScoreAddJumpingAnim;
    public Animator m_ScoreAddZoomAnim;
    public TextMeshProUGUI m_ScoreAddZoomLabel;

    // By item index: 0 shuffle, 1 remove 2s, 2 remove 4s, 3 add moves, 4 hammer.
    public TextMeshProUGUI[] m_ItemCount = new TextMeshProUGUI[5];

    public void ItemSetup()
    {
        for (int i = 0; i < m_ItemCount.Length; i++)
        {
            ItemCountUpdate(i);
        }
    }

    public void ItemCountUpdate(int itemIndex)
    {
        m_ItemCount[itemIndex].text = PlayerData.instance.GetItemCount(itemIndex).ToString();
    }
}
