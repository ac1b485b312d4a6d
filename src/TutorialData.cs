using System;

// A tutorial prefab for a stage; a negative stagenum means the n-th Classic play.
[Serializable]
public class TutorialData
{
    public int stagenum;
    public string prefabName;
}
