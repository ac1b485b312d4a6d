using System;

// A saved beat: the number counts on the board and the album.
[Serializable]
public class BGMSlot
{
    public int[] bgmData = new int[12];
    public int musicSet;
}
