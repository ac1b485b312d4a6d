using System;

// A set of four collection items and its reward.
[Serializable]
public class MusicCollectionDataSet
{
    public int set;
    public int reward;
    public MusicCollectionData[] missionData = new MusicCollectionData[0];
}
