/*
 * Serializable snapshot of a game in progress. GAMESCENE_DATA holds score, time, coins, milestone
 * flags, continue and drag counts, per-stage score and star lists, and a list of PANEL_DATA with
 * one entry per block. Each PANEL_DATA keeps the block's number, grid place, block and attribute
 * types, and its transform position and scale as plain floats.
 */
using System.Collections.Generic;

#region GAMEDATA CLASS
[System.Serializable]
public class GAMESCENE_DATA
{
    public List<PANEL_DATA> m_PanelList = new List<PANEL_DATA>();

    public int m_Score = 0;
    public float m_Time = 0;
    public int m_HighestCellNum = 0;

    public int m_GetCoin = 0;

    public bool m_ExistHighNum256 = false;
    public bool m_ExistHighNum1024 = false;
    public int m_ContinueCount = 0;
    /// <summary>
    /// These three lists have no initializer, unlike m_PanelList, so they are null until something
    /// assigns them.
    /// </summary>
    public List<int> m_TempAddScore;
    public bool isResultOn=false;

    public List<int> m_StageScore;
    public List<int> m_StageStar;

    public int m_DragCount;
}
[System.Serializable]
public class PANEL_DATA
{
    public int m_BlockNum;
    public int m_PosX;
    public int m_PosY;
    public BlockType blockType;
    public CellType1 attrType1;
    public CellType2 attrType2;
    public CellType3 attrType3;

    /// <summary>
    /// Position and scale are split into separate X, Y and Z floats rather than held as vectors.
    /// </summary>
    public float m_TransformPosX;
    public float m_TransformPosY;
    public float m_TransformPosZ;

    public float m_TransformScaleX;
    public float m_TransformScaleY;
    public float m_TransformScaleZ;

    public int attrValue1;
}
#endregion
