using System;

// One floor cell of a stage: floor levels and the flag's number (targetBlock, 0 = none).
[Serializable]
public class TileData
{
    public int x;
    public int y;
    public int data;
    public int floor;
    public int targetBlock;
}
