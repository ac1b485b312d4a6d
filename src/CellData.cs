using System;

// One block of a stage: its number (uid), place, type and attributes.
[Serializable]
public class CellData
{
    public int uid;
    public int x;
    public int y;
    public BlockType blockType;
    public CellType1 attrType1;
    public CellType2 attrType2;
    public CellType3 attrType3;
    public int attrValue1;
    public int attrValue2;
    public int attrValue3;
}
