/*
 * Serializable record pairing highNumber with a fixed-length weight array.
 */
using System;

// 12 weights for 2 .. 4096.
[Serializable]
public class CreationLevelData
{
    public int highNumber;
    public int[] creationTable = new int[12];
}
