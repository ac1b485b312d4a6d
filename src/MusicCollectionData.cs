using System;

// A collection item: the 12 numbers (2 .. 4096) on the board and the album (musicIdx, 1-based).
[Serializable]
public class MusicCollectionData
{
    public string key;
    public string languageKey;
    public string iconName;
    public int collectionSet;
    public int musicIdx;
    public bool[] collectionData = new bool[12];
}
