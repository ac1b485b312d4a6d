/*
 * A serializable record that pairs an id with its list of CreationLevelData rows.
 */
using System;
using System.Collections.Generic;

// Rows in ascending highNumber.
[Serializable]
public class CreationLevelGroup
{
    public int id;
    public List<CreationLevelData> group = new List<CreationLevelData>();
}
