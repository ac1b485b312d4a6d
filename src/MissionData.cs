using System;

// A daily mission: make target progress times, or (progress 0) reach the score target.
[Serializable]
public class MissionData
{
    public string languageKey;
    public int progress;
    public int target;
    public int reward;
    public int set;
    public int selectedCount;
}
