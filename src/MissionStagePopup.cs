/*
 * Fills its texts from the loaded stage data each time it is enabled, and on close hands itself to
 * the button manager before running the close event.
 */
using System;
using TMPro;
using UnityEngine;

// Shows the stage's mission: its type, the numbers to make (or the score), and the moves.
public class MissionStagePopup : MonoBehaviour
{
    public TextMeshProUGUI m_StageText;
    public TextMeshProUGUI m_MissionText;
    public TextMeshProUGUI m_MoveText;

    public Action onCloseEvent;

    void OnEnable()
    {
        StageData stageData = Data_Manager.Instance.m_StageData;

        // stageNum counts from 0, so it is shown plus one.
        m_StageText.text = (MainSceneScript.stageNum + 1).ToString();
        m_MissionText.text = stageData.mapType.ToString();
        if (stageData.mapType == MapMissionType.Score)
        {
            m_MissionText.text += " " + stageData.clearScore;
        }
        foreach (ConditionClearData clear in stageData.conditionClears)
        {
            m_MissionText.text += " " + clear.blockID + " x" + clear.count;
        }
        // The move limit is taken at the current stage level, so moveLimitArray needs an entry at
        // that index.
        m_MoveText.text = stageData.moveLimitArray[Data_Manager.Instance.stageLevel].ToString();
    }

    // The close event runs once.
    public void Button_Close()
    {
        Data_Manager.Instance.m_Button_Manager.PopupClose(gameObject);

        if (onCloseEvent != null)
        {
            // Cleared before the call, so a close event that closes again does not run twice, and
            // one it sets is kept.
            Action closeEvent = onCloseEvent;
            onCloseEvent = null;
            closeEvent();
        }
    }
}
