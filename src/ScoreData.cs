using System;

// The player's record of one stage (index stage).
[Serializable]
public class ScoreData
{
    public int stage;
    public int score;
    public int star;
    public int playCount;
    public int clearCount;
    public int failCount;
    public long totalPlayTime;
    public long clearPlayTime;
}
