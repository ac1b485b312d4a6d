using System;
using System.Collections.Generic;

// Spawn weights (Resources/CreationLevelTable.json), chosen by group id and the highest number.
[Serializable]
public class CreationLevelTable
{
    public List<CreationLevelGroup> table = new List<CreationLevelGroup>();
}
