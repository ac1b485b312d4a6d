using System;

// Basic mission: make count blocks of blockID.
[Serializable]
public class ConditionClearData
{
    public int blockID;
    public int count;
}
