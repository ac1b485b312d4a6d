/*
 * Runs the board of the main scene. Init sizes the panel grid from the tile grid and places saved
 * panels or two random ones; in Stage it also records the mission targets and totals. MovePanel
 * resolves a swipe at once on m_Panel_Array and starts the panel tweens. The AfterMove coroutine
 * then waits for them, applies the follow-up effects and checks the mission. BlockCreateProcess
 * spawns blocks and looks for a loss. m_isMoving stays set from an effective swipe until one of
 * those ends, so swipes cannot overlap. m_Panel_Array holds grid positions and m_Panel_List holds
 * every live panel; creating and removing panels must update both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The board: lays out the panels, plays one swipe by the stage rules of Simulator.MovePanelTest on
// the real Panel_Script objects, spawns new blocks, checks the stage mission and the losses.
public class BlockCreate_Manager : MonoBehaviour, IInit
{
    /// <summary>
    /// This is a static set in Awake, so the last board awakened owns it.
    /// </summary>
    public static Transform m_EffectRoot;

    public GameObject m_Prasing_BonusTime;
    public GameObject m_Prasing_Parent;

    /// <summary>
    /// These are the rows of spawn rates that NextBlockNumber and UpdateCreationTable read.
    /// </summary>
    public CreationLevelTable creationTable;

    /// <summary>
    /// Indexed [x, y], with null for an empty cell. During a swipe a collected or merged-into panel
    /// can still be in m_Panel_List while off this grid.
    /// </summary>
    [System.NonSerialized]
    public Panel_Script[,] m_Panel_Array;
    public List<Panel_Script> m_Panel_List = new List<Panel_Script>();

    public int mapSizeX = 4;
    public int mapSizeY = 4;
    public float moveTime = 0.1f;
    /// <summary>
    /// Any game that is not a continued one with saved data starts with this many random blocks.
    /// </summary>
    private const int FirstBlockCount = 2;

    public bool isItem2;
    public bool isItem4;
    public bool isStageCellFull;
    public int lastHighNumber;
    public int workingEffectCount;

    private bool m_isMoving;
    private int m_FruitCount;
    private int m_TileCount;
    private int m_FruitTotal;
    private int m_TileTotal;
    /// <summary>
    /// Both arrays are indexed by NumberIndex: how many of each number the Basic mission needs, and
    /// how many have been collected.
    /// </summary>
    private int[] m_TargetNumber = new int[12];
    private int[] m_TargetNumberClear = new int[12];

    // Per swipe: the panels that merged (they stand on the merge cell) and the merged panels that a
    // Basic mission takes off the board.
    private List<Panel_Script> m_Merged = new List<Panel_Script>();
    /// <summary>
    /// The two lists are cleared at the start of every swipe and read by AfterMove after the
    /// tweens.
    /// </summary>
    private List<Panel_Script> m_Collected = new List<Panel_Script>();

    private Weighted_Randomizer.IWeightedRandomizer<int> m_Randomizer;
    /// <summary>
    /// Starting at -1 forces the first NextBlockNumber call to build the randomizer, since the
    /// highest number is never below 0.
    /// </summary>
    private int m_HighNumber = -1;

    private void Awake()
    {
        m_EffectRoot = transform;
    }

    // Lays out the saved Classic game or the stage (Data_Manager.GameSceneData), else the first
    // random blocks of a new Classic game.
    public void Init()
    {
        Data_Manager dm = Data_Manager.Instance;
        BGPanel_Script[,] bgList = dm.m_BGPanel_Manager.m_BG_List;
        // The panel grid takes the tile grid's size, and reading m_BG_List builds the tiles if
        // needed, so both grids always match.
        mapSizeX = bgList.GetLength(0);
        mapSizeY = bgList.GetLength(1);
        m_Panel_Array = new Panel_Script[mapSizeX, mapSizeY];
        m_Panel_List.Clear();

        GAMESCENE_DATA data = dm.GameSceneData;
        // A continued game needs both the flag and saved data; otherwise the board gets fresh
        // random blocks.
        if (dm.isContinueGame && data != null)
        {
            foreach (PANEL_DATA panel in data.m_PanelList)
            {
                CreateBlock(panel.m_PosX, panel.m_PosY, panel.m_BlockNum, panel.blockType,
                    panel.attrType1, panel.attrType2, panel.attrType3, panel.attrValue1, DRAG_DIRECTION.NONE);
            }
        }
        else
        {
            for (int i = 0; i < FirstBlockCount; i++)
            {
                CreateRandomBlock(DRAG_DIRECTION.NONE);
            }
        }

        if (MainSceneScript.mode == GameMode.Stage)
        {
            foreach (ConditionClearData clear in dm.m_StageData.conditionClears)
            {
                if (clear.count > 0)
                {
                    // The target for each number's slot is set here. A number listed twice keeps
                    // its last count.
                    m_TargetNumber[NumberIndex(clear.blockID)] = clear.count;
                }
            }
            foreach (Panel_Script panel in m_Panel_List)
            {
                // Fruits are counted only on the panels placed at start. Spawned blocks carry no
                // attribute.
                if (panel.attrType1 == CellType1.Fruit) m_FruitTotal++;
            }
            foreach (TileData tile in dm.m_StageData.tiles)
            {
                // Every tile with a floor counts toward the Tile mission total.
                if (tile.floor > 0) m_TileTotal++;
            }
            dm.stageStartTime = Time.time;
            dm.m_TopInfo_Stage.stageMissionInfo.UpdateMove(MoveLimit() - dm.m_dragCount);
        }

        lastHighNumber = RefreshHighNumbers();
        CheckWarning();
    }

    // One swipe, by the rules of Simulator.MovePanelTest: cells are visited from the side the swipe
    // goes to; a block merges into the next equal block, else slides as far as it can.
    public void MovePanel(DRAG_DIRECTION direction)
    {
        Data_Manager dm = Data_Manager.Instance;
        // A swipe is ignored while one is resolving, after game over, with a menu open, or while
        // input is blocked or paused.
        if (direction == DRAG_DIRECTION.NONE || m_isMoving || dm.isGameOver || dm.state != MENU_STATE.NONE
            || dm.cannotMove || dm.isBlokingAction || dm.isPause)
        {
            return;
        }

        int dx, dy;
        GetVector(direction, out dx, out dy);
        m_Merged.Clear();
        m_Collected.Clear();
        bool moved = false;

        for (int i = 0; i < mapSizeX; i++)
        {
            // Cells are visited from the side the swipe goes to, so the leading block moves first
            // and frees room for those behind it. For example, with RIGHT on a 4-wide board x runs
            // 3, 2, 1, 0.
            int x = dx == 1 ? mapSizeX - 1 - i : i;
            for (int j = 0; j < mapSizeY; j++)
            {
                int y = dy == 1 ? mapSizeY - 1 - j : j;
                Panel_Script tile = m_Panel_Array[x, y];
                if (tile == null)
                {
                    continue;
                }

                // The farthest free cell, and the cell just past it (the merge candidate).
                int fx = x;
                int fy = y;
                int nx = x + dx;
                int ny = y + dy;
                // The slide stops at the edge, at an occupied cell, or at a wall on the swipe side
                // of the farthest free cell.
                while (InBounds(nx, ny) && m_Panel_Array[nx, ny] == null && !CheckBricks(fx, fy, direction))
                {
                    fx = nx;
                    fy = ny;
                    nx += dx;
                    ny += dy;
                }

                // The blocker that stopped the slide is the merge candidate, and a merge also
                // needs no wall in front of the farthest free cell.
                Panel_Script next = InBounds(nx, ny) ? m_Panel_Array[nx, ny] : null;
                if (next != null && CanMerge(tile, next) && !CheckBricks(fx, fy, direction))
                {
                    // On a merge, the mover goes straight to the blocker's cell, not to the
                    // farthest free cell.
                    Merge(tile, next, x, y, nx, ny, direction);
                }
                else if ((fx != x || fy != y) && (tile.cellType == BlockType.Normal || tile.cellType == BlockType.Wood)
                    && tile.attrType2 == CellType2.None)
                {
                    // Only Normal and Wood blocks without a second attribute slide; other blocks
                    // stay in place. The grid is updated at once, so later cells in this pass see
                    // the new layout.
                    moved = true;
                    m_Panel_Array[x, y] = null;
                    m_Panel_Array[fx, fy] = tile;
                    tile.MovePanel(BGPosition(fx, fy), new Vector2(fx, fy), direction);
                }
            }
        }

        // A swipe that changes nothing shakes the Normal blocks and costs no move, spawns nothing
        // and touches no time bomb.
        if (!moved && m_Merged.Count == 0 && m_Collected.Count == 0)
        {
            foreach (Panel_Script panel in m_Panel_List)
            {
                if (panel.cellType == BlockType.Normal)
                {
                    panel.SetAnimation(BLOCK_ANIMATION.CANNOT_MOVE);
                }
            }
            return;
        }

        // m_isMoving is cleared by BlockCreateProcess, or by AfterMove when the mission is
        // cleared.
        m_isMoving = true;
        dm.Play_SFX(SFX.REAL_MOVE_SOUND);
        StartCoroutine(AfterMove(direction));
    }

    private bool CanMerge(Panel_Script tile, Panel_Script next)
    {
        // The Contains check stops a panel that already merged in this swipe from taking a second
        // merge. Blocks with a third attribute never merge, and the mover needs no second
        // attribute either.
        return next.m_BlockNum == tile.m_BlockNum && tile.cellType == BlockType.Normal && next.cellType == BlockType.Normal
            && tile.attrType3 == CellType3.None && tile.attrType2 == CellType2.None && next.attrType3 == CellType3.None
            && !m_Merged.Contains(next);
    }

    // Simulator.mergeProcess: a bomb on either side removes both, one Reverse halves, else the
    // value doubles. The mover takes the merge type, which Panel_Script.MoveAndDeletePanel plays.
    private void Merge(Panel_Script tile, Panel_Script next, int x, int y, int nx, int ny, DRAG_DIRECTION direction)
    {
        CellType1 mergeType = Simulator.MergeCellType(tile.attrType1, next.attrType1);
        // Fruits are counted from both sides, less one if the result keeps Fruit. For example, two
        // fruits giving a Fruit result count 1 now.
        int fruit = (tile.attrType1 == CellType1.Fruit ? 1 : 0) + (next.attrType1 == CellType1.Fruit ? 1 : 0);
        tile.attrType1 = mergeType;
        // A fruit left on the mover is counted by Panel_Script when the merge completes.
        if (tile.attrType1 == CellType1.Fruit) fruit--;
        for (; fruit > 0; fruit--)
        {
            FruitClearEffect(nx, ny);
        }

        m_Panel_Array[x, y] = null;
        m_Panel_Array[nx, ny] = tile;

        // A Reverse merge halves the value with a floor of 2: 2 gives 2 and 8 gives 4. Other
        // merges double it, capped at 4096: 2048 gives 4096, and 4096 stays 4096.
        int value = mergeType == CellType1.Reverse ? Mathf.Max(tile.m_BlockNum, 4) / 2 : Mathf.Min(tile.m_BlockNum * 2, 4096);
        int index = NumberIndex(value);
        // In a Basic mission, a result still needed is collected instead of staying on the board.
        // For example, a target of 3 sixty-fours with 1 collected takes the new 64, and a fourth
        // does not.
        if (mergeType != CellType1.Bomb && IsMission(MapMissionType.Basic)
            && m_TargetNumber[index] - m_TargetNumberClear[index] > 0)
        {
            // Simulator.MissionCheck: a needed number leaves the board at once and is counted.
            m_TargetNumberClear[index]++;
            m_Panel_Array[nx, ny] = null;
            m_Collected.Add(tile);
        }
        else
        {
            m_Merged.Add(tile);
        }
        // The merge tween plays in both cases; the collected panel is only removed after it
        // finishes.
        tile.MoveAndDeletePanel(BGPosition(nx, ny), new Vector2(nx, ny), next, next.Pos, direction);
    }

    // After the slides and merges have played: Simulator.postProcess (collected numbers, neighbours
    // of merges, flags, time bombs), the move count, the merge reactions, the mission, the spawn.
    private IEnumerator AfterMove(DRAG_DIRECTION direction)
    {
        Data_Manager dm = Data_Manager.Instance;
        // One frame passes before nowMoving is polled, then the loop waits until every tween has
        // finished.
        yield return null;
        while (IsAnyMoving())
        {
            yield return null;
        }

        foreach (Panel_Script panel in m_Collected)
        {
            RemovePanel(panel);
        }
        foreach (Panel_Script panel in m_Merged)
        {
            // A merged panel's Pos is now the merge cell, so the effect hits its neighbours there.
            CheckSideEffect((int)panel.Pos.x, (int)panel.Pos.y);
        }

        BGPanel_Script[,] bgList = dm.m_BGPanel_Manager.m_BG_List;
        for (int x = 0; x < mapSizeX; x++)
        {
            for (int y = 0; y < mapSizeY; y++)
            {
                Panel_Script panel = m_Panel_Array[x, y];
                // A flag is cleared only by a Normal block whose number equals the flag value.
                if (panel != null && panel.cellType == BlockType.Normal && bgList[x, y].targetFlag > 0
                    && bgList[x, y].targetFlag == panel.m_BlockNum)
                {
                    bgList[x, y].RemoveTarget();
                }
            }
        }

        bool timeBombOver = false;
        foreach (Panel_Script panel in m_Panel_List)
        {
            if (panel.attrType1 == CellType1.TimeBomb)
            {
                // Each effective swipe lowers every time bomb by one. A bomb reaching 0 blocks the
                // mission clear below and leads to a loss in CheckGameOver.
                panel.timeBombCount--;
                panel.attrValue1 = panel.timeBombCount;
                panel.UpdateTimeBomb();
                if (panel.timeBombCount == 0) timeBombOver = true;
            }
        }

        // Only effective swipes count toward the move limit.
        dm.m_dragCount++;
        if (MainSceneScript.mode == GameMode.Stage)
        {
            dm.m_TopInfo_Stage.stageMissionInfo.UpdateMove(MoveLimit() - dm.m_dragCount);
        }
        else if (dm.m_Score > PlayerPrefs.GetInt("HighScore", 0))
        {
            // Classic updates the stored best score as soon as it is beaten.
            PlayerPrefs.SetInt("HighScore", dm.m_Score);
            dm.m_TopInfo_Classic.highScore.text = string.Empty + dm.m_Score;
        }

        int highNumber = RefreshHighNumbers();
        // The combine animation is flagged as multiple when the swipe made more than one merge or
        // collection.
        bool multiple = m_Merged.Count + m_Collected.Count > 1;
        foreach (Panel_Script panel in m_Merged)
        {
            // A merged panel that has since left the list is not animated.
            if (m_Panel_List.Contains(panel))
            {
                panel.isMultipleCombine = multiple;
                panel.CombineAnimation(true);
            }
        }
        lastHighNumber = highNumber;

        // A cleared mission ends the game before any spawn, and m_isMoving is cleared here because
        // BlockCreateProcess will not run.
        if (MainSceneScript.mode == GameMode.Stage && !timeBombOver && CheckMission())
        {
            dm.isGameOver = true;
            dm.GameOverMoveScoreAnim();
            dm.OpenResult();
            m_isMoving = false;
            yield break;
        }

        yield return StartCoroutine(BlockCreateProcess(direction));
    }

    private bool IsAnyMoving()
    {
        // The per-swipe lists are checked too, in case a panel there has already left
        // m_Panel_List.
        foreach (Panel_Script panel in m_Panel_List)
        {
            if (panel.nowMoving) return true;
        }
        foreach (Panel_Script panel in m_Merged)
        {
            if (panel.nowMoving) return true;
        }
        foreach (Panel_Script panel in m_Collected)
        {
            if (panel.nowMoving) return true;
        }
        return false;
    }

    // Spawns the new blocks (one in Classic, creationLimit in Stage) entering from the swipe side,
    // then looks for a loss.
    public IEnumerator BlockCreateProcess(DRAG_DIRECTION direction)
    {
        // Classic spawns one block; Stage spawns the stage's creationLimit. Spawning stops early
        // on a full board.
        int count = MainSceneScript.mode == GameMode.Stage ? Data_Manager.Instance.m_StageData.creationLimit : 1;
        for (int i = 0; i < count; i++)
        {
            CreateRandomBlock(direction);
        }
        CheckWarning();
        yield return null;

        // The loss check runs one frame after the spawn, and m_isMoving is cleared only after it.
        CheckGameOver();
        m_isMoving = false;
    }

    // Losses: a time bomb at 0, no move left (Stage), or no move possible (Simulator.movesAvailable).
    private void CheckGameOver()
    {
        Data_Manager dm = Data_Manager.Instance;
        // A game already over is not ended twice.
        if (dm.isGameOver) return;

        bool over = false;
        if (MainSceneScript.mode == GameMode.Stage)
        {
            foreach (Panel_Script panel in m_Panel_List)
            {
                // Any bomb at 0 ends a stage game.
                if (panel.attrType1 == CellType1.TimeBomb && panel.timeBombCount == 0)
                {
                    dm.m_isTimeBombOver = true;
                    over = true;
                }
            }
            // The move limit counts from the stage's limit for the current level.
            if (MoveLimit() - dm.m_dragCount <= 0)
            {
                dm.m_isMoveOver = true;
                over = true;
            }
        }
        // The no-move check runs in both modes and marks the board as full.
        if (!MovesAvailable())
        {
            isStageCellFull = true;
            over = true;
        }
        if (over)
        {
            dm.GameOver();
        }
    }

    private bool MovesAvailable()
    {
        // A copy of the board is handed to Simulator. Only each panel's number, type and second
        // and third attributes are copied, with the stage's walls.
        Simulator sim = new Simulator();
        sim.mapSizeX = mapSizeX;
        sim.mapSizeY = mapSizeY;
        sim.bricks = Bricks();
        sim.grid = new Simulator.SimCell[mapSizeX, mapSizeY];
        for (int x = 0; x < mapSizeX; x++)
        {
            for (int y = 0; y < mapSizeY; y++)
            {
                Panel_Script panel = m_Panel_Array[x, y];
                if (panel != null)
                {
                    Simulator.SimCell cell = new Simulator.SimCell(panel.m_BlockNum, new Simulator.IntVector(x, y));
                    cell.blockType = panel.cellType;
                    cell.attrType2 = panel.attrType2;
                    cell.attrType3 = panel.attrType3;
                    sim.grid[x, y] = cell;
                }
            }
        }
        return sim.movesAvailable();
    }

    private bool CheckMission()
    {
        Data_Manager dm = Data_Manager.Instance;
        switch (dm.m_StageData.mapType)
        {
            case MapMissionType.Basic:
                // Every number with a target must be collected exactly that many times. With no
                // targets at all the mission counts as cleared.
                for (int i = 0; i < 12; i++)
                {
                    if (m_TargetNumber[i] > 0 && m_TargetNumber[i] != m_TargetNumberClear[i]) return false;
                }
                return true;
            case MapMissionType.Flag:
                foreach (BGPanel_Script bg in dm.m_BGPanel_Manager.m_BG_List)
                {
                    if (bg.targetFlag > 0) return false;
                }
                return true;
            case MapMissionType.Score:
                return dm.m_StageData.clearScore <= dm.m_Score;
            case MapMissionType.Fruit:
                return m_FruitCount >= m_FruitTotal;
            case MapMissionType.Tile:
                return m_TileCount >= m_TileTotal;
            case MapMissionType.Bush:
                foreach (Panel_Script panel in m_Panel_List)
                {
                    if (panel.isBush) return false;
                }
                return true;
        }
        // An unknown mission type is never cleared.
        return false;
    }

    // Sets isHighNum / isSecondHighNum on the Normal panels and returns the highest number.
    private int RefreshHighNumbers()
    {
        int high = 0;
        int second = 0;
        foreach (Panel_Script panel in m_Panel_List)
        {
            if (panel.cellType != BlockType.Normal) continue;
            // Tracks the two highest distinct numbers. For example, panels 64, 32, 64, 16 give
            // high 64 and second 32: the second 64 is equal and skipped, and 16 is below the
            // second.
            if (panel.m_BlockNum > high)
            {
                second = high;
                high = panel.m_BlockNum;
            }
            else if (panel.m_BlockNum < high && panel.m_BlockNum > second)
            {
                second = panel.m_BlockNum;
            }
        }
        foreach (Panel_Script panel in m_Panel_List)
        {
            bool normal = panel.cellType == BlockType.Normal;
            panel.isHighNum = normal && panel.m_BlockNum == high;
            // With a single distinct number, second stays 0 and no panel is marked second.
            panel.isSecondHighNum = normal && second > 0 && panel.m_BlockNum == second;
        }
        return high;
    }

    // The warning shows while the board has no free cell.
    private void CheckWarning()
    {
        bool full = true;
        // foreach over the 2D array visits every cell, so one null marks the board as not full.
        foreach (Panel_Script panel in m_Panel_Array)
        {
            if (panel == null) full = false;
        }
        Data_Manager dm = Data_Manager.Instance;
        // The effect is started or reset only when the state changes, not on every call.
        if (full == dm.isWarning) return;

        dm.isWarning = full;
        if (full)
        {
            dm.m_Button_Manager.m_WarningEffect_Script.StartEffect();
        }
        else
        {
            dm.m_Button_Manager.m_WarningEffect_Script.ResetEffect();
        }
    }

    private void CreateRandomBlock(DRAG_DIRECTION direction)
    {
        List<int> empty = new List<int>();
        for (int x = 0; x < mapSizeX; x++)
        {
            for (int y = 0; y < mapSizeY; y++)
            {
                // Each empty cell is stored as x * mapSizeY + y and decoded below by / and %. On a
                // 4x4 board, (2,3) becomes 11, and 11 / 4 = 2, 11 % 4 = 3.
                if (m_Panel_Array[x, y] == null) empty.Add(x * mapSizeY + y);
            }
        }
        // A full board gets no new block.
        if (empty.Count == 0) return;

        int cell = empty[Random.Range(0, empty.Count)];
        CreateBlock(cell / mapSizeY, cell % mapSizeY, NextBlockNumber(), BlockType.Normal,
            CellType1.None, CellType2.None, CellType3.None, 0, direction);
    }

    private void CreateBlock(int x, int y, int blockNum, BlockType type, CellType1 attr1, CellType2 attr2, CellType3 attr3,
        int attrValue1, DRAG_DIRECTION direction)
    {
        GameObject go = ObjectPooler.Get(OBJECTPOOL.CHARACTER).Spawn(Vector3.zero, Quaternion.identity, transform);
        Panel_Script panel = go.GetComponent<Panel_Script>();

        // Bigger maps get smaller panels, as Button_Manager.Item_Shuffle places them.
        panel.defaultScale = 4f / Mathf.Max(mapSizeX, mapSizeY);
        // Panels shrink with the map: 4 / max(size) gives 1 on 4x4 and about 0.67 on 6x6. The lift
        // is 0.15 for up to 4 rows and 0.075 for 8.
        panel.yOffset = 0.15f * Mathf.Clamp01(4f / mapSizeY);
        go.transform.localScale = Vector3.one * panel.defaultScale;
        go.transform.position = BGPosition(x, y) + new Vector3(0, panel.yOffset, 0);

        panel.cellType = type;
        panel.attrType1 = attr1;
        panel.attrType2 = attr2;
        panel.attrType3 = attr3;
        panel.attrValue1 = attrValue1;
        panel.SetNum(blockNum);
        panel.UpdateCellType();
        // Only Normal blocks get a number sprite.
        if (type == BlockType.Normal)
        {
            panel.SetupSprite();
        }

        // The panel is registered in both the grid and the list.
        m_Panel_Array[x, y] = panel;
        m_Panel_List.Add(panel);
        panel.SetPos(x, y, direction);
    }

    // A value from the creation table row of the highest Normal number (Simulator.GetHighNumber).
    // Stage mode uses the stage's first table id, Classic the table's first group.
    private int NextBlockNumber()
    {
        int high = 0;
        foreach (Panel_Script panel in m_Panel_List)
        {
            if (panel.cellType == BlockType.Normal && panel.m_BlockNum > high) high = panel.m_BlockNum;
        }
        // The randomizer is rebuilt only when the highest Normal number changes, for example when
        // the first 64 appears.
        if (m_Randomizer == null || high != m_HighNumber)
        {
            int id = MainSceneScript.mode == GameMode.Stage
                ? Data_Manager.Instance.m_StageData.creationLimitTable[0] : creationTable.table[0].id;
            m_HighNumber = high;
            m_Randomizer = UpdateCreationTable(id, high);
        }
        return m_Randomizer.NextWithReplacement();
    }

    // Simulator.UpdateCreationTable: the row whose highNumber equals the current one, else the last
    // row below it (the first row if all are higher).
    private Weighted_Randomizer.IWeightedRandomizer<int> UpdateCreationTable(int id, int highNumber)
    {
        int[] rates = null;
        foreach (CreationLevelGroup g in creationTable.table)
        {
            if (g.id != id) continue;
            for (int i = 0; i < g.group.Count; i++)
            {
                // With rows for 8, 32 and 128 and a highest number of 64, rows 8 and 32 are passed
                // and the 128 row picks the 32 row. A highest number of 32 stops on its own row,
                // and 4 falls back to the first row.
                if (g.group[i].highNumber > highNumber)
                {
                    rates = g.group[i == 0 ? 0 : i - 1].creationTable;
                    break;
                }
                rates = g.group[i].creationTable;
                if (g.group[i].highNumber == highNumber) break;
            }
        }
        Weighted_Randomizer.IWeightedRandomizer<int> randomizer = new Weighted_Randomizer.StaticWeightedRandomizer<int>();
        for (int i = 0; i < 12; i++)
        {
            // The candidates are 2, 4 … 4096 (2 << i), each weighted by rates[i], so a row needs
            // 12 rates.
            randomizer.Add(2 << i, rates[i]);
        }
        return randomizer;
    }

    // Simulator.CheckBricks: walls on a doubled grid, cell (x,y) at (2x,2y), the wall toward the
    // direction at (2x+vx, 2y+vy).
    public bool CheckBricks(int x, int y, DRAG_DIRECTION direction)
    {
        bool[] bricks = Bricks();
        int dx, dy;
        GetVector(direction, out dx, out dy);
        // The doubled grid is 2 * mapSizeX - 1 wide. For example, on a 4-wide map cell (1,2)
        // looking right gives 3 + 4 * 7 = 31. An index outside the array means no wall.
        int index = (x * 2 + dx) + (y * 2 + dy) * (mapSizeX * 2 - 1);
        return index > -1 && index < bricks.Length && bricks[index];
    }

    private bool[] Bricks()
    {
        // Classic has no walls.
        return MainSceneScript.mode == GameMode.Stage ? Data_Manager.Instance.m_StageData.bricks : new bool[0];
    }

    // A merge (or a bomb) at (x,y) wears the bush and the leaves of its four neighbours.
    public void CheckSideEffect(int x, int y)
    {
        for (int d = 0; d < 4; d++)
        {
            // d runs through left, right, down, up.
            int nx = x + (d == 0 ? -1 : d == 1 ? 1 : 0);
            int ny = y + (d == 2 ? -1 : d == 3 ? 1 : 0);
            if (InBounds(nx, ny) && m_Panel_Array[nx, ny] != null)
            {
                Panel_Script panel = m_Panel_Array[nx, ny];
                CheckLeaves(panel);
                CheckBush(panel);
            }
        }
    }

    public void CheckLeaves(Panel_Script panel)
    {
        if (!panel.isLeaf) return;
        // A leaf cell drops one leaf step per hit, and Leave1 becomes None.
        panel.attrType3 = panel.attrType3 == CellType3.Leave1 ? CellType3.None : panel.attrType3 - 1;
        panel.UpdateCellType();
    }

    public void CheckBush(Panel_Script panel)
    {
        if (!panel.isBush) return;
        // Bush1 is removed outright, and a higher bush steps down one type.
        if (panel.cellType == BlockType.Bush1)
        {
            RemovePanel(panel);
            return;
        }
        panel.cellType--;
        panel.UpdateCellType();
    }

    public void FruitClearEffect(int x, int y)
    {
        // Each call counts one fruit toward the Fruit mission.
        m_FruitCount++;
    }

    public void TileClearEffect(int x, int y)
    {
        // Each call counts one tile toward the Tile mission.
        m_TileCount++;
    }

    public void SetPanel_Array(int x, int y, Panel_Script panel)
    {
        m_Panel_Array[x, y] = panel;
    }

    public bool ExistBlock(int blockNum)
    {
        foreach (Panel_Script panel in m_Panel_List)
        {
            if (panel.cellType == BlockType.Normal && panel.m_BlockNum == blockNum) return true;
        }
        return false;
    }

    public bool OnlyExistBlock(int blockNum)
    {
        foreach (Panel_Script panel in m_Panel_List)
        {
            // This also returns true when no Normal block is on the board.
            if (panel.cellType == BlockType.Normal && panel.m_BlockNum != blockNum) return false;
        }
        return true;
    }

    // The delete items: every Normal block of the number shakes and goes up in smoke.
    public void DeleteBlock(int blockNum)
    {
        // Any number other than 2 sets the 4 flag.
        if (blockNum == 2) isItem2 = true;
        else isItem4 = true;
        StartCoroutine(DeleteBlockProcess(blockNum));
    }

    private IEnumerator DeleteBlockProcess(int blockNum)
    {
        // FindAll makes a separate list, so the loop can remove panels from m_Panel_List.
        List<Panel_Script> list = m_Panel_List.FindAll(p => p.cellType == BlockType.Normal && p.m_BlockNum == blockNum);
        foreach (Panel_Script panel in list)
        {
            if (panel.attrType1 == CellType1.Fruit)
            {
                FruitClearEffect((int)panel.Pos.x, (int)panel.Pos.y);
            }
            m_Panel_List.Remove(panel);
            m_Panel_Array[(int)panel.Pos.x, (int)panel.Pos.y] = null;
            panel.ItemDeleteBlock();
        }
        // The item flags stay set for one second while the panels play their delete animation.
        yield return new WaitForSeconds(1f);

        if (blockNum == 2) isItem2 = false;
        else isItem4 = false;
        CheckWarning();
    }

    // Panel_Script.Remove without the array write, since another panel may already stand there.
    private void RemovePanel(Panel_Script panel)
    {
        m_Panel_List.Remove(panel);
        // The cell is cleared only if this panel still holds it.
        if (m_Panel_Array[(int)panel.Pos.x, (int)panel.Pos.y] == panel)
        {
            m_Panel_Array[(int)panel.Pos.x, (int)panel.Pos.y] = null;
        }
        if (panel.cellType == BlockType.Normal)
        {
            // A Normal block takes its beat sound with it.
            Data_Manager.Instance.BeatSoundRemove(panel.m_BlockNum);
        }
        ObjectPooler.Get(OBJECTPOOL.CHARACTER).Despawn(panel.gameObject);
    }

    private bool IsMission(MapMissionType type)
    {
        return MainSceneScript.mode == GameMode.Stage && Data_Manager.Instance.m_StageData.mapType == type;
    }

    private int MoveLimit()
    {
        Data_Manager dm = Data_Manager.Instance;
        // The limit is read for the current stageLevel.
        return dm.m_StageData.moveLimitArray[dm.stageLevel];
    }

    private Vector3 BGPosition(int x, int y)
    {
        return Data_Manager.Instance.m_BGPanel_Manager.m_BG_List[x, y].transform.position;
    }

    private bool InBounds(int x, int y)
    {
        return x > -1 && x < mapSizeX && y > -1 && y < mapSizeY;
    }

    // The game's axes: LEFT = -x, RIGHT = +x, DOWN = -y, UP = +y.
    private void GetVector(DRAG_DIRECTION direction, out int dx, out int dy)
    {
        dx = direction == DRAG_DIRECTION.LEFT ? -1 : direction == DRAG_DIRECTION.RIGHT ? 1 : 0;
        dy = direction == DRAG_DIRECTION.DOWN ? -1 : direction == DRAG_DIRECTION.UP ? 1 : 0;
    }

    // 2 → 0 … 4096 → 11, the slots of the 12-entry number arrays.
    private int NumberIndex(int blockNum)
    {
        // Returns the smallest slot whose 2 << slot reaches blockNum, capped at 11. For example,
        // 64 gives 5, 3 gives 1, and 5000 gives 11.
        int index = 0;
        while (index < 11 && (2 << index) < blockNum) index++;
        return index;
    }
}
