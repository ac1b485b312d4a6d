/*
 * The daily missions in one serializable array, empty rather than null by default.
 */
using System;

[Serializable]
public class MissionDataSet
{
    public MissionData[] missionData = new MissionData[0];
}
