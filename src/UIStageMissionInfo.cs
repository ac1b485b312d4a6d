using TMPro;
using UnityEngine;

// The stage's score and moves left, in the stage top bar.
public class UIStageMissionInfo : MonoBehaviour
{
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI moveCnt;
    public Animator moveBoxAnimator;

    public void UpdateScore(int score)
    {
        scoreText.text = score.ToString();
    }

    public void UpdateMove(int move)
    {
        moveCnt.text = move.ToString();
    }
}
