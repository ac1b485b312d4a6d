using System;

// One game setting of GameDataObject (JsonUtility has no dictionaries).
[Serializable]
public class GameSettingData
{
    public string key;
    public int value;
}
