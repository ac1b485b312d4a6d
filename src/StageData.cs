using System;
using System.Collections.Generic;

// One stage file (Resources/stage/Normal/N.json), read with JsonUtility.
[Serializable]
public class StageData
{
    public MapMissionType mapType;
    public MAPSIZE mapSize;
    public int mapSizeX;
    public int mapSizeY;
    public int[] moveLimitArray = new int[0];
    public int clearScore;
    public int clearStar2;
    public int clearStar3;
    public int creationLimit;
    public int[] creationLimitTable = new int[0];
    public string tutorialPrefabName;
    public List<CellData> stages = new List<CellData>();
    public List<TileData> tiles = new List<TileData>();
    public List<ConditionClearData> conditionClears = new List<ConditionClearData>();
    // Walls on the doubled grid: (2 * mapSizeX - 1) columns by (2 * mapSizeY - 1) rows.
    public bool[] bricks = new bool[0];
}
