using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The top bar of a stage: stage number, target scores and gauge, the score-add label, the item
// counts and the mission info (score and moves left).
public class UIStageInfo : MonoBehaviour
{
    public TextMeshProUGUI stageText;
    public TextMeshProUGUI m_ScoreAddAnimation;
    public Animator m_ScoreAddJumpingAnim;
    public TextMeshProUGUI m_ScoreAddZoomLabel;
    public UIStageMissionInfo stageMissionInfo;

    public TextMeshProUGUI[] m_TargetScore = new TextMeshProUGUI[3];
    public Image m_ScoreGauge;

    // By item index: 0 shuffle, 1 remove 2s, 2 remove 4s, 3 add moves, 4 hammer.
    public TextMeshProUGUI[] m_ItemCount = new TextMeshProUGUI[5];

    int m_MaxScore;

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

    public void SetTartgetScore(int clearScore, int clearStar2, int clearStar3)
    {
        m_TargetScore[0].text = clearScore.ToString();
        m_TargetScore[1].text = clearStar2.ToString();
        m_TargetScore[2].text = clearStar3.ToString();
        m_MaxScore = clearStar3;
    }

    // The gauge is full at the three-star score.
    public void SetScoreGuage(float score)
    {
        m_ScoreGauge.fillAmount = Mathf.Min(score / m_MaxScore, 1f);
    }
}
