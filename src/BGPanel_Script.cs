/*
 * Drives one background board tile. It tints its sprite for night or day mode, shows an optional
 * target number, and shows at most one floor object chosen from a list of floor sets. SetFloorType
 * stores which set to use, SetFloor then activates one object from that set, and lastfloor
 * remembers that object so the next call can hide it. A click looks up the panel at the tile's x,y
 * in the board's panel array and sends either that panel or, when the cell is empty, the tile
 * itself to the hammer item handler.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

[System.Serializable]
public class FloorSet
{
    public GameObject[] set;
}

public class BGPanel_Script : MonoBehaviour, IPointerClickHandler
{
    public bool isBatched;

    public int initFloor = -1;
    public int floor = -1;
    public int targetFlag = -1;

    public Vector2 m_CurrentPos;

    public Sprite m_NightModeOff;
    public Sprite m_NightModeOn;

    public SpriteRenderer thisSpriteRenderer;
    public List<FloorSet> floorType;
    public GameObject targetNumGo;
    public TextMeshPro targetNum;

    GameObject lastfloor;
    public int x;
    public int y;

    /// <summary>
    /// Enabling applies the tint for the current global mode and hides every floor object, but it
    /// leaves lastfloor and initFloor as they were.
    /// </summary>
    void OnEnable()
    {
        if(Data_Manager.Instance.isNightMode)
        {
            Color32 color = thisSpriteRenderer.color;
            color = new Color32(115, 128, 143, 255);
            thisSpriteRenderer.color = color;
        }
        else
        {
            Color32 color = thisSpriteRenderer.color;
            color = new Color32(125, 118, 99, 255);
            thisSpriteRenderer.color = color;
        }

        for (int i = 0; i < floorType.Count; i++)
        {
            foreach (GameObject go in floorType[i].set)
            {
                go.SetActive(false);
            }
        }
    }
    public void SetNightModeColor(bool isNightMode)
    {
        if(isNightMode)
        {
            Color32 color = thisSpriteRenderer.color;
            color = new Color32(115, 128, 143, 255);
            thisSpriteRenderer.color = color;
        }
        else
        {
            Color32 color = thisSpriteRenderer.color;
            color = new Color32(125, 118, 99, 255);
            thisSpriteRenderer.color = color;
        }
    }

    public void SetTargetNum(int targetFlag)
    {
        targetNumGo.SetActive(true);
        targetNum.text = targetFlag.ToString();
        // RemoveTarget resets this to -1, the value the tile starts with when it has no target.
        this.targetFlag = targetFlag;
    }

    public void RemoveTarget()
    {
        targetNumGo.SetActive(false);
        targetFlag = -1;
    }

    /// <summary>
    /// Converts a one-based set number into the zero-based index that SetFloor uses, so 1 gives 0.
    /// </summary>
    public void SetFloorType(int floorType)
    {
        initFloor = floorType - 1;
    }

    /// <summary>
    /// For example, level 3 with initFloor 1 activates floorType[1].set[2]. Level 0 or below hides
    /// every floor object and resets the set index to 0.
    /// </summary>
    public void SetFloor(int level)
    {
        floor = level;

        if (lastfloor)
        {
            lastfloor.SetActive(false);
        }

        if (floor > 0)
        {
            // SetFloorType must be called first, because initFloor starts at -1. The level must
            // also be no larger than the chosen set's length.
            floorType[initFloor].set[floor - 1].SetActive(true);
            lastfloor = floorType[initFloor].set[floor - 1];
        }
        else
        {
            lastfloor = null;

            initFloor = 0;
            for(int i = 0; i < floorType.Count; i++)
            {
                foreach (GameObject go in floorType[i].set)
                {
                    go.SetActive(false);
                }
            }
        }
    }

    void Awake()
    {
        
    }
    
    public void OnPointerClick(PointerEventData eventData)
    {
        Panel_Script panel;
        Data_Manager dataManager = Data_Manager.Instance;

        panel = Data_Manager.Instance.m_BlockCreate_Manager.m_Panel_Array[x, y];

        // When no panel occupies this cell, the hammer acts on the background tile itself.
        if (panel == null)
        {
            dataManager.m_Button_Manager.do_item_hammerBlock(this);
            return;
        }
        else
        {
            dataManager.m_Button_Manager.do_item_hammer(panel);
        }
    }
}
