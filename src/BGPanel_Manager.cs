using UnityEngine;

// The board's tiles: a grid of BGPanel_Script clones, 4x4 in Classic and the stage's size in Stage,
// with the stage's floors and flags. Built on first use, once the stage data is loaded.
public class BGPanel_Manager : MonoBehaviour
{
    public GameObject m_BGPanel_Prefab;
    public float m_CellSize = 1.1f;

    private BGPanel_Script[,] m_List;

    public BGPanel_Script[,] m_BG_List
    {
        get
        {
            if (m_List == null)
            {
                CreateBoard();
            }
            return m_List;
        }
    }

    private void CreateBoard()
    {
        int sizeX = 4;
        int sizeY = 4;
        StageData stage = null;
        if (MainSceneScript.mode == GameMode.Stage)
        {
            stage = Data_Manager.Instance.m_StageData;
            sizeX = stage.mapSizeX;
            sizeY = stage.mapSizeY;
        }

        // Bigger maps keep the board's size with smaller tiles.
        float scale = 4f / Mathf.Max(sizeX, sizeY);
        float step = m_CellSize * scale;
        m_List = new BGPanel_Script[sizeX, sizeY];
        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                Vector3 pos = transform.position + new Vector3((x - (sizeX - 1) * 0.5f) * step, (y - (sizeY - 1) * 0.5f) * step, 0);
                GameObject go = Instantiate(m_BGPanel_Prefab, pos, Quaternion.identity, transform);
                go.SetActive(true);
                go.transform.localScale = Vector3.one * scale;
                BGPanel_Script tile = go.GetComponent<BGPanel_Script>();
                tile.x = x;
                tile.y = y;
                tile.m_CurrentPos = new Vector2(x, y);
                m_List[x, y] = tile;
            }
        }

        if (stage == null)
        {
            return;
        }
        foreach (TileData data in stage.tiles)
        {
            BGPanel_Script tile = m_List[data.x, data.y];
            if (data.floor > 0)
            {
                // data is the 1-based floor type.
                tile.SetFloorType(data.data > 0 ? data.data : 1);
                tile.SetFloor(data.floor);
            }
            if (data.targetBlock > 0)
            {
                tile.SetTargetNum(data.targetBlock);
            }
        }
    }
}
