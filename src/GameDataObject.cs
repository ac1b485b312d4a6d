/*
 * GameDataObject is a ScriptableObject asset holding the stage count, hidden-cell weights,
 * mission, music and tutorial sets, and a list of key/value settings that GetDictionary turns into
 * a lookup.
 */
using System.Collections.Generic;
using UnityEngine;

// The game data asset (Resources/GameData.json).
public class GameDataObject : ScriptableObject
{
    public int MaxStage;
    public int[] hiddenCellTable = new int[12];
    public MissionDataSet[] missionSet = new MissionDataSet[0];
    public MusicCollectionDataSet[] musicCollectionDataSet = new MusicCollectionDataSet[0];
    public TutorialData[] tutorialData = new TutorialData[0];
    public List<GameSettingData> gameSettings = new List<GameSettingData>();

    /// <summary>
    /// Builds a new dictionary on each call. On a duplicate key the later list entry wins, because
    /// the indexer overwrites.
    /// </summary>
    public Dictionary<string, int> GetDictionary()
    {
        Dictionary<string, int> dict = new Dictionary<string, int>();
        foreach (GameSettingData setting in gameSettings)
        {
            dict[setting.key] = setting.value;
        }
        return dict;
    }
}
