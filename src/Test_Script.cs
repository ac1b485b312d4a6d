/*
 * Rebuilds the 4x4 board: destroys every panel in BlockCreate_Manager's list, then fills cells row
 * by row with panels whose block numbers double from 1. Filling stops once the next value reaches
 * a limit parsed from the clicked object's name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class Test_Script : MonoBehaviour
{
    public BlockCreate_Manager m_BG_Creater_Manager;
    public BGPanel_Manager m_BGPanel_Manager;
    public GameObject m_Panel_Prefab;
    public GameObject m_Root;

    void Start()
    {

    }

    public void SetBlock(GameObject Object)
    {
        // The object's name must be an integer, or int.Parse throws a FormatException.
        int blockLimit = int.Parse(Object.transform.name);

        int poolLen = m_BG_Creater_Manager.m_Panel_List.Count;
        for(int i=0; i<poolLen;++i)
        {
            // Always removes element 0, so the list drains while the count captured beforehand
            // bounds the loop.
            GameObject delObj = m_BG_Creater_Manager.m_Panel_List[0].gameObject;
            m_BG_Creater_Manager.m_Panel_List.Remove(m_BG_Creater_Manager.m_Panel_List[0]);
            Destroy(delObj);
        }

        int num = 1;
        for (int i=0; i<4; ++i)
        {
            for(int j=0; j<4; ++j)
            {
                var Pos = m_BGPanel_Manager.m_BG_List[i, j].transform.position;
                // Places each panel 0.15 above its background cell.
                Pos = new Vector3(Pos.x, Pos.y + 0.15f, Pos.z);
                GameObject Create_Panel = Instantiate(m_Panel_Prefab, Pos, Quaternion.identity, m_Root.transform);
                Panel_Script panel = Create_Panel.GetComponent<Panel_Script>();

                panel.SetPos(i, j, DRAG_DIRECTION.DOWN);
                panel.m_BlockNum = num;
                panel.UpgradeBlock(false);

                num = num * 2;

                m_BG_Creater_Manager.m_Panel_Array[i, j] = panel;
                m_BG_Creater_Manager.m_Panel_List.Add(panel);

                // With limit 16, panels 1, 2, 4 and 8 are made; after 8 the value becomes 16 and
                // filling stops, leaving the other cells empty.
                if (num >= blockLimit)
                {
                    // Pushing i and j past 4 ends the outer loop as well as the inner one.
                    i = 10;
                    j = 10;
                    break;
                }
            }
        }
    }
}
