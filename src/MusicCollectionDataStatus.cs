using System;
using System.Collections.Generic;

// The player's progress in one collection set: the keys collected and whether the reward was taken.
[Serializable]
public class MusicCollectionDataStatus
{
    public int set;
    public bool isReward;
    public List<string> keys = new List<string>();
}
