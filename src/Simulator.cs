/*
 * Simulates a doubling-merge tile puzzle: equal numbered blocks that meet in a swipe combine, and
 * new blocks spawn on empty cells after each swipe that changes the board. Setup fills the block
 * grid, the tile layer, the brick walls and the targets from a stage JSON file and a creation
 * table. Start snapshots the whole simulator with saveall, then GetDirectionFromStageAI replays
 * every direction on a fresh copy from that snapshot and picks one, which MovePanelTest applies to
 * the live board. Each swipe slides and merges, applies side effects in postProcess, scores,
 * checks the mission, spawns, tests for game over and reports the board through printGrid.
 * GetHighNumber rebuilds the spawn randomizer whenever the highest block changes.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class Simulator
{
    /// <summary>
    /// Running totals raised by the side-effect checks: fruit merged, floors cleared, flags met,
    /// bushes removed. The clear checks look at the grid and tiles, not at these totals.
    /// </summary>
    public int fruitCount = 0;
    public int tileCount = 0;
    public int flagCount = 0;
    public int bushCount = 0;
    /// <summary>
    /// Incremented by each swipe that merges, reset by a swipe that only slides, and left as is by
    /// a swipe that changes nothing.
    /// </summary>
    public int comboCount = 0;
    public int highNumber = 0;

    /// <summary>
    /// moveLimit comes from the stage; moveCount grows only on swipes that changed the board, so
    /// their difference is the number of moves left.
    /// </summary>
    public int moveLimit = 0;
    public int moveCount = 0;
    public int creationLimit = 0;
    /// <summary>
    /// Index i counts blocks of value 2^(i+1); for example index 0 is 2 and index 11 is 4096. Only
    /// the Basic mission reads these two arrays.
    /// </summary>
    public int[] targetNumber = new int[12];//입력된 숫자 갯수
    public int[] targetNumberClear = new int[12];//없앤 숫자 갯수
    public int targetScore1 = 0;
    public int targetScore2 = 0;
    public int targetScore3 = 0;

    /// <summary>
    /// Selects which rule checkStageClear applies, and whether a merged block is counted against
    /// targetNumber.
    /// </summary>
    public MapMissionType mapMissionType = MapMissionType.Basic;

    /// <summary>
    /// Weighted picker of spawn values. It is not serialized, so every copy starts with null here,
    /// and GetHighNumber must run before a spawn to get weighted values.
    /// </summary>
    [System.NonSerialized]
    private Weighted_Randomizer.IWeightedRandomizer<int> creationTableRandomizer;

    /// <summary>
    /// The table is loaded once in Setup and serialized with the simulator, so copies can rebuild
    /// their randomizer from it.
    /// </summary>
    public CreationLevelTable creationTable;
    public int creationTableID;

    public int score = 0;
    /// <summary>
    /// Blocks indexed [x, y], with y growing upward in printGrid; null means empty. Every cell's
    /// position must equal its own index, because moves, merges and removals address the grid
    /// through cell.position.
    /// </summary>
    public SimCell[,] grid;
    /// <summary>
    /// Floor layer under the blocks: a null entry means no flag and no floor left on that cell.
    /// </summary>
    public TileData[,] tile;

    /// <summary>
    /// Snapshot written by saveall and read by GetDirectionFromStageAI and loadall. It is left out
    /// of serialization, so a snapshot never contains another snapshot.
    /// </summary>
    [System.NonSerialized]
    public System.IO.MemoryStream currentSave;
    private bool isLog = false;
    /// <summary>
    /// Twelve rich-text colour names, indexed by log2(value) - 1, so value 2 uses the first entry
    /// and 4096 uses the last.
    /// </summary>
    string[] colormap = new string[] { "orange", "brown", "darkblue", "fuchsia", "green",
        "grey", "lightblue", "lime", "maroon", "olive", "purple", "red" };

    public int mapSizeX;
    public int mapSizeY;

    /// <summary>
    /// Once over or missionClear is set, MovePanelTest returns at once, and Start stops asking for
    /// moves.
    /// </summary>
    public bool over = false;
    public bool missionClear = false;

    public string lastMapFile;

    /// <summary>
    /// True when the last swipe slid or merged anything. The AI only accepts a direction when this
    /// is true on its copy.
    /// </summary>
    public bool moveCountDown;

    /// <summary>
    /// Wall flags on a lattice that is (2 * mapSizeX - 1) columns wide, where even coordinates are
    /// cells and odd ones are the gaps between them; CheckBricks does the lookup.
    /// </summary>
    public bool[] bricks = null;
    public int star;
    /// <summary>
    /// Highest value produced by a doubling merge, and how many merges have produced that value.
    /// </summary>
    public int bestMerge;
    public int bestMergeCount = 0;

    /// <summary>
    /// Not serialized, so copies made for the AI never report to it. Only the live board's
    /// printGrid output reaches it.
    /// </summary>
    [System.NonSerialized]
    public AIResultLogger resultLogger;

    /// <summary>
    /// Mutable grid coordinate. FindFarthestPosition and moveTile change x and y in place, so code
    /// that holds an IntVector must not expect it to stay the same.
    /// </summary>
    [System.Serializable]
    public class IntVector
    {
        public int x;
        public int y;

        public IntVector(int _x, int _y)
        {
            x = _x;
            y = _y;
        }

        /// <summary>
        /// Returns a new vector and leaves both operands as they were.
        /// </summary>
        public IntVector Add(IntVector addvalue)
        {
            return new IntVector(this.x + addvalue.x, this.y + addvalue.y);
        }
    }

    /// <summary>
    /// Result of a slide search: farthest is the last free cell on the path, and next is the cell
    /// that stopped the search. next can lie off the board.
    /// </summary>
    [System.Serializable]
    public class FarthestData
    {
        public IntVector farthest = new IntVector(0,0);
        public IntVector next = new IntVector(0, 0);

        /// <summary>
        /// Copies the coordinates, because FindFarthestPosition keeps changing the vectors it
        /// passes in.
        /// </summary>
        public FarthestData(IntVector _farthest,IntVector _next)
        {
            farthest = new IntVector(_farthest.x, _farthest.y);
            next = new IntVector(_next.x, _next.y);
        }

    }
    /// <summary>
    /// One block. For a Normal block, uid is its number, and equal uids are what merge. attrType1
    /// to attrType3 layer a special effect, a vine and leaves on top of the block.
    /// </summary>
    [System.Serializable]
    public class SimCell
    {
        public int uid;
        public BlockType blockType;
        public CellType1 attrType1;
        public CellType2 attrType2;
        public CellType3 attrType3;
        public int attrValue1;
        public int attrValue2;
        public int attrValue3;

        /// <summary>
        /// isMerged is cleared at the start of each swipe. It stops a cell from merging twice in
        /// one swipe and makes postProcess run floor, bush and leaf effects for that cell.
        /// </summary>
        public bool isMerged;
        public IntVector position;
        /// <summary>
        /// Set on the surviving cell of a bomb merge. The cell stays on the board until postProcess
        /// removes it, and cannot be a merge target before then.
        /// </summary>
        public bool willbedestroy;

        public SimCell(int v, IntVector intVector)
        {
            this.uid = v;
            this.blockType = BlockType.Normal;
            this.position = intVector;
        }

        /// <summary>
        /// Non-numbered blocks get uid -1, so they never match a numbered block.
        /// </summary>
        public SimCell(BlockType type, IntVector intVector)
        {
            this.uid = -1;
            this.blockType = type;
            this.position = intVector;
        }

        public bool isLeaf
        {
            get
            {
                // Four leaf layers. While any layer remains, the block can neither merge nor be
                // merged into.
                return this.attrType3 >= CellType3.Leave1 && this.attrType3 <= CellType3.Leave4;
            }
        }

        public bool isVine
        {
            get
            {
                return this.attrType2 == CellType2.Vine;
            }
        }
    }


    /// <summary>
    /// Closes any earlier snapshot and serializes the whole object graph (grid, tiles, counters and
    /// table) into a new stream. Each deserialization therefore gives an independent deep copy.
    /// </summary>
    public void saveall()
    {
        if (this.currentSave != null)
        {
            this.currentSave.Close();
        }
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        this.currentSave = new System.IO.MemoryStream();
        formatter.Serialize(this.currentSave, this);
    }

    /// <summary>
    /// Needs a snapshot from saveall. Each direction runs on its own copy, so the live board is
    /// never changed here. The pick is the direction with the highest score above the current one,
    /// or one that clears the mission. When no direction qualifies, the pick is made at random.
    /// </summary>
    public DRAG_DIRECTION GetDirectionFromStageAI()
    {
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        DRAG_DIRECTION bestDirection = DRAG_DIRECTION.NONE;
        int previousScore = this.score;

        List<DRAG_DIRECTION> fallbackDirectionList = new List<DRAG_DIRECTION>();

        // Runs from DOWN up to the value before MAX. Each pass restores the snapshot, so every
        // direction starts from the same board.
        for (int j = (int)DRAG_DIRECTION.DOWN; j < (int)DRAG_DIRECTION.MAX; j++)
        {
            this.currentSave.Seek(0, System.IO.SeekOrigin.Begin);
            Simulator simulator = (Simulator)formatter.Deserialize(this.currentSave);
            // The copy's randomizer comes back null because it is not serialized. This call
            // rebuilds it so the copy spawns with weighted values.
            simulator.GetHighNumber();
            simulator.printGrid();
            simulator.MovePanelTest((DRAG_DIRECTION)j);

            if (isLog)
                AILogger.Instance.AddLogFormat("{0} => {1}\n", (DRAG_DIRECTION)j, simulator.score);
            // A direction that changes nothing, or ends the game, is never chosen unless
            // everything fails and the last random fallback below picks it.
            if (simulator.moveCountDown && !simulator.over)
            {
                // Later directions only win with a strictly higher score. A clearing direction
                // wins even at a lower score, and then raises previousScore to its own.
                if (previousScore < simulator.score || simulator.missionClear)
                {
                    bestDirection = (DRAG_DIRECTION)j;
                    previousScore = simulator.score;
                }
                else
                    fallbackDirectionList.Add((DRAG_DIRECTION)j);
            }
        }

        // Example: DOWN and LEFT change the board but add no score, and UP and RIGHT do nothing.
        // The list then holds DOWN and LEFT, and one of them is picked at random.
        if (bestDirection == DRAG_DIRECTION.NONE)
        {
            if (fallbackDirectionList.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, fallbackDirectionList.Count);
                bestDirection = fallbackDirectionList[index];
            }
            else
            {
                fallbackDirectionList.Add(DRAG_DIRECTION.DOWN);
                fallbackDirectionList.Add(DRAG_DIRECTION.UP);
                fallbackDirectionList.Add(DRAG_DIRECTION.LEFT);
                fallbackDirectionList.Add(DRAG_DIRECTION.RIGHT);
                int index = UnityEngine.Random.Range(0, 4);
                bestDirection = fallbackDirectionList[index];
            }

        }

        if (isLog)
            AILogger.Instance.AddLogFormat("bestDirection => {0}\n", bestDirection);

        return bestDirection;
    }

    /// <summary>
    /// Replays a DOWN swipe on a fresh copy of the snapshot and leaves this board unchanged.
    /// </summary>
    public void loadall()
    {
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

        this.currentSave.Seek(0, System.IO.SeekOrigin.Begin);
        Simulator simulator = (Simulator)formatter.Deserialize(this.currentSave);
        UnityEngine.Debug.Log("Load - test");
        simulator.GetHighNumber();
        simulator.printGrid();
        simulator.MovePanelTest(DRAG_DIRECTION.DOWN);
    }


    /// <summary>
    /// Reads the stage file at mapPath and CreationLevelTable.json from the streaming assets
    /// folder, then replaces the grid, the tiles and the targets. Score and counters are not reset
    /// here.
    /// </summary>
    public void Setup(string mapPath)
    {
        lastMapFile = mapPath;

        string stageJson = System.IO.File.ReadAllText(mapPath);
        StageData stageData = UnityEngine.JsonUtility.FromJson<StageData>(stageJson);


        string creationJson = System.IO.File.ReadAllText(Application.streamingAssetsPath+"/CreationLevelTable.json");
        creationTable = UnityEngine.JsonUtility.FromJson<CreationLevelTable>(creationJson);

        mapMissionType = stageData.mapType;
        // Only the first entries of moveLimitArray and creationLimitTable are used.
        moveLimit = stageData.moveLimitArray[0];
        creationLimit = stageData.creationLimit;
        targetScore1 = stageData.clearScore;
        targetScore2 = stageData.clearStar2;
        targetScore3 = stageData.clearStar3;

        creationTableID = stageData.creationLimitTable[0];

        foreach (ConditionClearData data in stageData.conditionClears)
        {
            if (data.count > 0)
            {
                // blockID is a block value, turned into its targetNumber index; for example
                // blockID 8 gives log2(8) - 1 = 2.
                int idx = (int)Mathf.Log(data.blockID, 2) - 1;
                targetNumber[idx] = data.count;
            }
        }

        mapSizeX = stageData.mapSizeX;
        mapSizeY = stageData.mapSizeY;

        // The square size presets override mapSizeX and mapSizeY. Any other mapSize value keeps
        // the explicit sizes read above.
        switch (stageData.mapSize)
        {
            case MAPSIZE.MAP_3x3:
                mapSizeX = mapSizeY = 3;
                break;
            case MAPSIZE.MAP_4x4:
                mapSizeX = mapSizeY = 4;
                break;
            case MAPSIZE.MAP_5x5:
                mapSizeX = mapSizeY = 5;
                break;
            case MAPSIZE.MAP_6x6:
                mapSizeX = mapSizeY = 6;
                break;
            case MAPSIZE.MAP_7x7:
                mapSizeX = mapSizeY = 7;
                break;
            case MAPSIZE.MAP_8x8:
                mapSizeX = mapSizeY = 8;
                break;
        }

        grid = new SimCell[mapSizeX, mapSizeY];
        tile = new TileData[mapSizeX, mapSizeY];

        for (int i = 0; i < mapSizeX; i++)
        {
            for (int j = 0; j < mapSizeY; j++)
            {
                this.grid[i, j] = null;
                this.tile[i, j] = null;
            }
        }

        // Entries with BlockType.None are skipped, and the cell stays empty.
        foreach (CellData data in stageData.stages)
        {
            if (data.blockType != BlockType.None)
            {
                this.grid[data.x, data.y] = new SimCell(data.uid, new IntVector(data.x, data.y));

                this.grid[data.x, data.y].blockType = data.blockType;

                this.grid[data.x, data.y].attrType1 = data.attrType1;
                this.grid[data.x, data.y].attrType2 = data.attrType2;
                this.grid[data.x, data.y].attrType3 = data.attrType3;
                this.grid[data.x, data.y].attrValue1 = data.attrValue1;
                this.grid[data.x, data.y].attrValue2 = data.attrValue2;
                this.grid[data.x, data.y].attrValue3 = data.attrValue3;

            }
        }

        foreach (TileData data in stageData.tiles)
        {
            // Each tile is copied into a new object, so floor countdowns and removals during play
            // do not change the loaded stageData.
            this.tile[data.x, data.y] = new TileData();
            this.tile[data.x, data.y].data = data.data;

            this.tile[data.x, data.y].floor = data.floor;

            this.tile[data.x, data.y].targetBlock = data.targetBlock;
            this.tile[data.x, data.y].x = data.x;
            this.tile[data.x, data.y].y = data.y;

        }


        //판자 설치
        bricks = stageData.bricks;
        // Sets highNumber from the loaded blocks and builds the first spawn randomizer.
        GetHighNumber();
    }

    /// <summary>
    /// Plays one automatic turn: take a snapshot, let the AI choose from copies, then apply the
    /// choice to this board. Call it repeatedly until over or missionClear is set.
    /// </summary>
    public void Start()
    {
        if(!over && !missionClear)
        {
            this.saveall();

            DRAG_DIRECTION drag_Direction = GetDirectionFromStageAI();

            MovePanelTest(drag_Direction, true);
        }

    }

    /// <summary>
    /// Builds a text report: for each row, from the top y down, a tile line (T for a flag value, F
    /// for a floor count, - for nothing) and a block line in rich-text colour tags, followed by a
    /// summary.
    /// </summary>
    public void printGrid()
    {
        string messagestring = this.lastMapFile + "\n\n";
        for (int j = this.mapSizeY - 1; j > -1; j--)
        {
            string stringRow = string.Empty;
            string stringRowTarget = string.Empty;

            for (int i = 0; i < this.mapSizeX; i++)
            {
                if (this.tile[i, j] == null)
                    stringRow += "-\t";
                else
                {
                    string targetvalue = string.Empty;
                    string floorValue = string.Empty;
                    if (this.tile[i, j].targetBlock > 0)
                        targetvalue = "T" + this.tile[i, j].targetBlock;
                    if (this.tile[i, j].floor > 0)
                        floorValue = "(F" + this.tile[i, j].floor + ")";

                    if (string.IsNullOrEmpty(targetvalue) && string.IsNullOrEmpty(floorValue))
                        stringRow += "-\t";
                    else
                        stringRow += targetvalue + floorValue + "\t";
                }

                if (this.grid[i, j] == null)
                    stringRowTarget += "x\t";
                else
                {
                    string blockLabel = string.Empty;
                    string colorhtml = "white";

                    switch (this.grid[i, j].blockType)
                    {
                        case BlockType.None:
                            break;
                        case BlockType.Normal:
                            blockLabel = this.grid[i, j].uid.ToString();
                            // Example: uid 16 gives log2(16) - 1 = 3, the fourth colour.
                            colorhtml = colormap[(int)Mathf.Log(this.grid[i, j].uid, 2) - 1];
                            break;
                        case BlockType.Stone:
                            blockLabel = "S";
                            colorhtml = "silver";
                            break;
                        case BlockType.Wood:
                            blockLabel = "W";
                            colorhtml = "brown";
                            break;
                        case BlockType.Bush1:
                            blockLabel = "B1";
                            colorhtml = "green";
                            break;
                        case BlockType.Bush2:
                            blockLabel = "B2";
                            colorhtml = "green";
                            break;
                        case BlockType.Bush3:
                            blockLabel = "B3";
                            colorhtml = "green";
                            break;
                        case BlockType.Bush4:
                            blockLabel = "B4";
                            colorhtml = "green";
                            break;


                    }

                    string attrvalue = string.Empty;


                    switch (this.grid[i, j].attrType1)
                    {
                        case CellType1.None:
                            break;
                        case CellType1.Fruit:
                            attrvalue = "(F)";
                            break;
                        case CellType1.Bomb:
                            attrvalue = "(B)";
                            break;
                        case CellType1.Reverse:
                            attrvalue = "(R)";
                            break;
                        case CellType1.TimeBomb:
                            attrvalue = "(T" + this.grid[i, j].attrValue1 + ")";
                            break;
                    }

                    switch (this.grid[i, j].attrType2)
                    {
                        case CellType2.None:
                            break;
                        case CellType2.Vine:
                            attrvalue += "(V)";
                            break;

                    }

                    switch (this.grid[i, j].attrType3)
                    {
                        case CellType3.None:
                            break;
                        case CellType3.Leave1:
                            attrvalue += "(L1)";
                            break;
                        case CellType3.Leave2:
                            attrvalue += "(L2)";
                            break;
                        case CellType3.Leave3:
                            attrvalue += "(L3)";
                            break;
                        case CellType3.Leave4:
                            attrvalue += "(L4)";
                            break;

                    }

                    // Puts the label inside the colour tag and appends the attribute marks after
                    // it, for example 8(F)(V).
                    stringRowTarget += string.Format("<color={1}>{0}</color>{2}\t", blockLabel, colorhtml, attrvalue);
                }

            }
            messagestring += stringRow + "\n" + stringRowTarget + "\n";
        }

        string overText = this.over ? "GameOver!!" : string.Empty;
        string missionClearText = this.missionClear ? "MissionClear" : string.Empty;

        string targetCountText = string.Empty;
        for(int i=0;i<12;i++)
        {
            // Each entry reads value:target/cleared, for example " 8:3/1,".
            targetCountText += string.Format(" {0}:{1}/{2},", Mathf.Pow(2, i + 1), targetNumber[i], targetNumberClear[i]);
        }
       // The Score line prints the target first and then the current score; the MoveLimit line
       // prints the limit and then the moves used.
       string summaryMessage = string.Format(
@"
MapMissionType :     {0}
Score :     {1}/{2}
MoveLimit : {3}/{4}
FruitCount: {5}
TileCount:  {6}
FlagCount:  {7}
BushCount:  {8}

ComboCount: {9}
HighNumber: {10}

{13}

{11}
{12}
"
, mapMissionType, targetScore1, score, moveLimit, moveCount, fruitCount, tileCount, flagCount, bushCount, comboCount, highNumber, overText, missionClearText,targetCountText);


        messagestring += "\n\n" + summaryMessage;

        if (isLog)
            AILogger.Instance.AddLog(messagestring);
        if (resultLogger != null)
            resultLogger.AddResult(messagestring);


    }

    /// <summary>
    /// Runs one full swipe: slide and merge, side effects, combo and score, move count, mission
    /// check, spawns, game-over check and report. A swipe that changes nothing still runs
    /// postProcess, so time bombs still tick.
    /// </summary>
    public void MovePanelTest(DRAG_DIRECTION drag_Direction,bool isAuto=false)
    {
        // A call with no moves left only marks the game over. It makes no move and prints no
        // report.
        if ((this.moveLimit - this.moveCount) < 1)
        {
            this.over = true;
        }

        if (over || missionClear)
            return;

        // Clears the merge marks left from the previous swipe, so each cell can merge once in this
        // swipe.
        foreach (SimCell cell in grid)
        {
            if (cell != null)
                cell.isMerged = false;
        }


        int[] xArray = new int[mapSizeX];
        int[] yArray = new int[mapSizeY];
        IntVector vector = this.getVector(drag_Direction);

        for (int i = 0; i < mapSizeX; i++)
            xArray[i] = i;
        for (int j = 0; j < mapSizeY; j++)
            yArray[j] = j;

        // Cells nearest the destination edge must move first, so the order is reversed for +x and
        // +y swipes. For -x and -y swipes the ascending order already starts at that edge.
        if (vector.x == 1)
        {
            System.Array.Reverse(xArray);
        }
        if (vector.y == 1)
        {
            System.Array.Reverse(yArray);
        }

        bool moved = false;
        bool merged = false;
        foreach (int i in xArray)
        {
            foreach (int j in yArray)
            {
                IntVector cell = new IntVector(i, j);
                SimCell tile = grid[i, j];

                if (tile != null)
                {
                    // The search uses a new IntVector, because FindFarthestPosition moves the
                    // vector it is given.
                    var vectorData = FindFarthestPosition(cell, vector);
                    SimCell nextCellData = getCellContent(vectorData.next);
                    // A merge needs equal values, both Normal, no leaves on either, no vine on the
                    // mover, no wall between them, and a target that has not merged this swipe or
                    // been marked for removal.
                    if (nextCellData != null && nextCellData.uid == tile.uid && tile.attrType3 == CellType3.None && tile.attrType2 == CellType2.None && tile.blockType == BlockType.Normal && nextCellData.attrType3 == CellType3.None && nextCellData.blockType == BlockType.Normal && !nextCellData.isMerged && !nextCellData.willbedestroy && !CheckBricks(vectorData.farthest.x, vectorData.farthest.y, vector))
                    {
                        merged = true;
                        this.mergeProcess(tile, nextCellData);
                    }
                    else if (tile.position.x != vectorData.farthest.x || tile.position.y != vectorData.farthest.y)
                    {
                        // Only Normal and Wood blocks slide, and a vine holds a block in place.
                        // Other block types stay where they are, and the cells behind them stop
                        // there.
                        if (tile.blockType == BlockType.Normal || tile.blockType == BlockType.Wood)
                        {
                            if (tile.attrType2 == CellType2.None)
                            {
                                moved = true;
                                moveTile(tile, vectorData.farthest);
                            }
                        }
                    }

                }

            }
        }

        // Example: merges on three swipes in a row give comboCount 3, and calccomboScore adds 30.
        if (merged)
        {
            this.comboCount++;
        }
        else if (moved)
        {
            this.comboCount = 0;
        }
     

        // Must run after all cells have moved, so that flags, floors, bushes and leaves react to
        // the final positions of this swipe.
        postProcess();

        // Combo points come only with a merge; a swipe that merged nothing scores no combo again.
        if (merged)
            calccomboScore();

        // Only a swipe that changed the board uses a move and spawns blocks.
        moveCountDown = (moved || merged);
        if (moveCountDown)
        {
            moveCount++;
        }
        GetHighNumber();

        missionClear = checkStageClear();
        if (missionClear)
        {
            calcResultScore();
        }

        // Spawns happen after the clear check, so new blocks can never take part in the clear test
        // of this swipe.
        if (moveCountDown && !missionClear)
        {
            for (int i = 0; i < creationLimit; i++)
                addRandomTile();
        }

        // Runs after spawning, so it judges the board that the next swipe will face.
        if (!movesAvailable())
            this.over = true;

        printGrid();
    }

    /// <summary>
    /// On clearing, each move left doubles one random Normal block below 1024 and adds 100 points.
    /// Then every Normal block adds twice its value. Example: two moves left and a single 8 block
    /// give 8 to 16 to 32, 200 bonus points and 64 from the block.
    /// </summary>
    public void calcResultScore()
    {
        int remain_count = (moveLimit - moveCount);
        int bonusScore = 0;
        int cellScore = 0;

        // The bonus of 100 is added even when no block qualifies for doubling.
        for (int i = 0; i < remain_count; i++)
        {
            List<SimCell> hit_List = new List<SimCell>();
            foreach (SimCell cell in grid)
            {
                if (cell != null && cell.blockType == BlockType.Normal && cell.uid < 1024)
                    hit_List.Add(cell);
            }
            if (hit_List.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, hit_List.Count);
                hit_List[index].uid = hit_List[index].uid * 2;
            }
            bonusScore += 100;
        }

        foreach (SimCell cell in grid)
        {
            if (cell != null && cell.blockType == BlockType.Normal)
                cellScore += (cell.uid * 2);
        }

        this.AddScore(bonusScore + cellScore);

        // The highest threshold is tested first, so a score that meets several thresholds gets the
        // most stars.
        star = 0;
        //별 개수 계산
        if (score >= targetScore3)
            star = 3;
        else if (score >= targetScore2)
            star = 2;
        else if (score >= targetScore1)
            star = 1;

    }

    /// <summary>
    /// Returns false while over is set, so a board that has ended, such as through a time bomb,
    /// cannot also count as cleared.
    /// </summary>
    public bool checkStageClear()
    {
        bool result = false;
        if (!over)
        {
            switch (mapMissionType)
            {
                case MapMissionType.Basic:
                    bool check = true;
                    for(int i=0;i<12;i++)
                    {
                        // Targets must be met exactly. When no target is set, Basic counts as
                        // cleared on the first swipe that reaches this check.
                        if (targetNumber[i] > 0 && (targetNumber[i] != targetNumberClear[i]))
                        {
                            check = false;
                            break;
                        }
                    }

                    result = check;
                    break;
                case MapMissionType.Flag:
                    bool result_flag = true;

                    // CheckFlag and CheckFloor null out finished tiles, so any remaining tile with
                    // targetBlock above 0 still needs its block.
                    foreach (TileData cell in tile)
                    {
                        if (cell != null && cell.targetBlock > 0)
                            result_flag = false;
                    }
                    result = result_flag;
                    break;
                case MapMissionType.Score:
                    result = (targetScore1 <= score);
                    break;
                case MapMissionType.Fruit:
                    bool result_fruit = true;
                    // Fruit only leaves the board by merging, because a merged cell is created
                    // without attributes.
                    foreach (SimCell cell in grid)
                    {
                        if (cell != null && cell.attrType1 == CellType1.Fruit)
                            result_fruit = false;
                    }

                    result = result_fruit;
                    break;
                case MapMissionType.Tile:
                    bool result_floor = true;
                    foreach (TileData cell in tile)
                    {
                        if (cell != null && cell.floor > 0)
                            result_floor = false;
                    }
                    result = result_floor;
                    break;
                case MapMissionType.Bush:
                    bool result_bush = true;
                    foreach (SimCell cell in grid)
                    {
                        if (cell != null && (cell.blockType >= BlockType.Bush1 && cell.blockType <= BlockType.Bush4))
                            result_bush = false;
                    }
                    result = result_bush;
                    break;
            }
        }

        return result;

    }

    /// <summary>
    /// Rebuilds the spawn randomizer when the highest Normal value changes, so the table follows
    /// the player's progress, or when there is none (a copy, whose randomizer is not serialized).
    /// </summary>
    public void GetHighNumber()
    {
        int tempHighNumber = 0;
        foreach (SimCell cell in grid)
        {
            if (cell != null && cell.blockType == BlockType.Normal && tempHighNumber < cell.uid)
                tempHighNumber = cell.uid;
        }

        if (this.highNumber != tempHighNumber || this.creationTableRandomizer == null)
        {
            this.highNumber = tempHighNumber;
            this.creationTableRandomizer = UpdateCreationTable(this.creationTableID, this.highNumber);
        }
    }

    /// <summary>
    /// Each swipe with merges adds 10 points per combo step from the second step on, and extra
    /// points at exactly 5, 10 and 15. Example: combo 5 gives 50 + 100.
    /// </summary>
    public void calccomboScore()
    {
        if (this.comboCount > 1)
        {
            this.AddScore(this.comboCount * 10);
        }

        if (this.comboCount == 5)
            AddScore(100);
        else if (this.comboCount == 10)
            AddScore(200);
        else if (this.comboCount == 15)
            AddScore(300);
    }

    /// <summary>
    /// Applies the effects of this swipe on each occupied cell in grid order. Cells removed earlier
    /// in the same pass are not visited.
    /// </summary>
    public void postProcess()
    {

        foreach (SimCell cell in grid)
        {
            if (cell != null)
            {
                // Runs for every block, not only merged ones, so a block that slides onto its
                // matching flag also meets it.
                this.CheckFlag(cell);

                // Blocks that MissionCheck has already taken off the board are not visited here,
                // so they do not trigger floor, bush or leaf effects.
                if (cell.isMerged)
                {
                    this.CheckFloor(cell);



                    // The four direction indexes 1 to 4 give the four unit steps, so the
                    // neighbours above, below, left and right each lose a bush stage or a leaf
                    // layer.
                    for (int j = 0; j < 4; j++)
                    {
                        IntVector testPos = cell.position.Add(getVector((DRAG_DIRECTION)(j + 1)));

                        if (WithinBounds(testPos) && this.grid[testPos.x, testPos.y] != null)
                        {
                            this.CheckBush(this.grid[testPos.x, testPos.y]);
                            this.CheckLeaves(this.grid[testPos.x, testPos.y]);
                        }
                    }



                }

                // Removes the survivor of a bomb merge only now, after its own floor and neighbour
                // effects have run.
                if (cell.willbedestroy)
                {
                    this.grid[cell.position.x, cell.position.y] = null;
                }

                //10회제한 체크
                if (cell.attrType1 == CellType1.TimeBomb)
                {
                    // The countdown runs once per call to postProcess, and the game ends when it
                    // reaches 0.
                    cell.attrValue1--;
                    if (cell.attrValue1 == 0)
                    {
                        over = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A flag is met when a block with the same number sits on the tile, and the tile entry is then
    /// cleared. A block marked for destruction does not count.
    /// </summary>
    private void CheckFlag(SimCell cell)
    {
        TileData tempTile = tile[cell.position.x, cell.position.y];
        if (tempTile == null)
            return;

        if (tempTile.targetBlock > 0)
        {
            if (tempTile.targetBlock == cell.uid && !cell.willbedestroy)
            {
                tile[cell.position.x, cell.position.y] = null;
                flagCount++;
            }
        }
    }

    /// <summary>
    /// Each merge on a cell removes one floor layer. At 0 the whole tile entry is cleared,
    /// including any flag on it.
    /// </summary>
    private void CheckFloor(SimCell cell)
    {
        TileData tempTile = tile[cell.position.x, cell.position.y];

        if (tempTile == null)
            return;

        if (tempTile.floor > 0)
        {
            tempTile.floor--;
            if (tempTile.floor == 0)
            {
                tile[cell.position.x, cell.position.y] = null;
                tileCount++;
            }
        }
    }

    /// <summary>
    /// Bush1 is removed. Higher stages step down to the previous enum value, so a Bush3 takes three
    /// merges beside it to clear.
    /// </summary>
    private void CheckBush(SimCell cell)
    {
        if (cell == null)
            return;
        switch (cell.blockType)
        {
            case BlockType.Bush1:
                this.grid[cell.position.x, cell.position.y] = null;
                bushCount++;
                break;
            case BlockType.Bush2:
            case BlockType.Bush3:
            case BlockType.Bush4:
                // This depends on Bush1 to Bush4 being consecutive enum values, which is also what
                // the range test in checkStageClear uses.
                cell.blockType--;
                break;
        }

    }

    /// <summary>
    /// Peels one leaf layer per merge beside the block. Removing the last layer leaves a block that
    /// can merge again.
    /// </summary>
    private void CheckLeaves(SimCell cell)
    {
        if (cell == null)
            return;
        switch (cell.attrType3)
        {
            case CellType3.Leave1:
                cell.attrType3 = CellType3.None;
                break;
            case CellType3.Leave2:
            case CellType3.Leave3:
            case CellType3.Leave4:
                cell.attrType3--;
                break;

        }

    }

    /// <summary>
    /// Maps the cell (x, y) and the step vector to the gap cell between the cell and its neighbour.
    /// Example: mapSizeX 4 gives 7 columns, and cell (1, 2) stepping +x gives (3, 4), index 3 + 4 *
    /// 7 = 31.
    /// </summary>
    private bool CheckBricks(int x, int y, IntVector vector)
    {
        x *= 2;
        y *= 2;
        x += vector.x;
        y += vector.y;

        // With n cells there are n - 1 gaps between them, so one lattice row has 2n - 1 entries.
        int columnCount = (mapSizeX - 1) + mapSizeX;

        int index = x + (y * columnCount);
        // An index outside the array counts as no wall. The callers shown only ask about steps
        // whose target cell is on the board.
        if (index < bricks.Length && index > -1)
        {

            return bricks[index];
        }
        return false;
    }

    public void AddScore(int addScore)
    {
        this.score += addScore;
    }

    /// <summary>
    /// Merges source into target. Any bomb removes both cells; exactly one Reverse halves the value
    /// instead of doubling it; anything else doubles, up to the top number, 4096.
    /// </summary>
    public void mergeProcess(SimCell source,SimCell target)
    {
        // Fruit is counted when it merges. The merged cell does not keep the fruit.
        if (source.attrType1 == CellType1.Fruit)
            fruitCount++;

        if (target.attrType1 == CellType1.Fruit)
            fruitCount++;

        // The attribute pair decides what kind of merge happens. Merged cells are created without
        // attributes, so a fruit, a reverse mark or a timer on either input is gone afterwards.
        CellType1 mergetype = MergeCellType(source.attrType1, target.attrType1);

        // Only the source leaves the board now. The target is marked for removal and isMerged, so
        // postProcess still applies its effects before it is removed.
        if (mergetype == CellType1.Bomb)
        {
            this.grid[source.position.x, source.position.y] = null;
            target.willbedestroy = true;
            target.isMerged = true;
        }
        else if (mergetype == CellType1.Reverse)
        {
            // A 2 is treated as 4 so that halving gives 2 and not 1. For example, a reversed merge
            // of two 2s gives 2 and scores 2.
            if(source.uid == 2)
                source.uid = 4;
            SimCell mergeCell = new SimCell(source.uid / 2, target.position);
            mergeCell.isMerged = true;
            // Example: source 8 gives a new cell of 4 and adds 8 / 4 * 2 = 4 points.
            AddScore(source.uid / 4 * 2);
            this.grid[mergeCell.position.x, mergeCell.position.y] = mergeCell;
            this.grid[source.position.x, source.position.y] = null;
            if(mapMissionType == MapMissionType.Basic)
                MissionCheck(mergeCell);

        }
        else
        {
            // Two 4096s give 4096 again, as on the game's board: 4096 is the top number.
            if (source.uid == 4096)
                source.uid = 2048;
            // Example: two 16s give a 32 and add 32 points.
            SimCell mergeCell = new SimCell(source.uid * 2, target.position);
            mergeCell.isMerged = true;
            AddScore(source.uid * 2);
            RecoredBestMerge(mergeCell.uid);

            this.grid[mergeCell.position.x, mergeCell.position.y] = mergeCell;
            this.grid[source.position.x, source.position.y] = null;

            if (mapMissionType == MapMissionType.Basic)
                MissionCheck(mergeCell);

        }
    }

    /// <summary>
    /// Only doubling merges reach this method. A reversed merge or a bomb merge never changes the
    /// best merge.
    /// </summary>
    void RecoredBestMerge(int uid)
    {
        if(bestMerge < uid)
        {
            bestMerge = uid;
            bestMergeCount = 1;
        }
        else if(bestMerge == uid)
            bestMergeCount++;
    }

    /// <summary>
    /// Removes the merged block at once while its value still has targets to meet. The cell's value
    /// must be 2 to 4096 to index the target arrays.
    /// </summary>
    public void MissionCheck(SimCell cell)
    {
        // Example: uid 32 gives log2(32) - 1 = 4.
        int index = (int)Mathf.Log(cell.uid, 2) - 1;
        int remainValue = targetNumber[index] - targetNumberClear[index];
        if (remainValue > 0)
        {
            grid[cell.position.x, cell.position.y] = null;
            targetNumberClear[index]++;
        }
    }

    /// <summary>
    /// A bomb on either side wins. Two reverse marks cancel out, one reverse mark wins, and any
    /// other pair with no None on either side, such as two fruits, gives None. When either side is
    /// None, the bits of the two values are combined with OR.
    /// </summary>
    public static CellType1 MergeCellType(CellType1 cellType1, CellType1 cellType2)
    {
        if (cellType1 == CellType1.None || cellType2 == CellType1.None)
            return cellType1 | cellType2;

        if (cellType1 == CellType1.Bomb || cellType2 == CellType1.Bomb)
            return CellType1.Bomb;

        if (cellType1 == CellType1.Reverse && cellType2 == CellType1.Reverse)
            return CellType1.None;

        if (cellType1 == CellType1.Reverse || cellType2 == CellType1.Reverse)
            return CellType1.Reverse;

        return CellType1.None;
    }

    /// <summary>
    /// Moves the object itself, so the block keeps its attributes and its isMerged mark. The old
    /// cell is cleared first in case the target is the same cell.
    /// </summary>
    public void moveTile(SimCell tile,IntVector cell)
    {
        this.grid[tile.position.x, tile.position.y] = null;
        this.grid[cell.x, cell.y] = tile;

        tile.position.x = cell.x;
        tile.position.y = cell.y;
    }

    /// <summary>
    /// Off-board or null positions give null, which a caller reads as nothing to merge with.
    /// </summary>
    public SimCell getCellContent(IntVector vector)
    {
        if (vector != null && vector.x < this.mapSizeX && vector.x > -1 && vector.y < mapSizeY && vector.y > -1)
            return this.grid[vector.x, vector.y];
        else
            return null;
    }

    /// <summary>
    /// Does nothing when the board is full. Without a randomizer, it spawns 2 with a 90% chance and
    /// 4 otherwise.
    /// </summary>
    public void addRandomTile()
    {
        if (cellsAvailable())
        {
            int value;
            if (creationTableRandomizer != null)
                value = creationTableRandomizer.NextWithReplacement();
            else
                value = UnityEngine.Random.value < 0.9 ? 2 : 4;

            SimCell tile = new SimCell(value, randomAvailableCell());
            this.grid[tile.position.x, tile.position.y] = tile;
        }
    }

    /// <summary>
    /// Every empty cell has the same chance. Returns null when there is none, so callers check
    /// cellsAvailable first.
    /// </summary>
    public IntVector randomAvailableCell()
    {
        List<IntVector> emptyCells = new List<IntVector>();

        for (int i = 0; i < mapSizeX; i++)
        {
            for (int j = 0; j < mapSizeY; j++)
            {
                if (grid[i, j] == null)
                    emptyCells.Add(new IntVector(i, j));
            }
        }

        if (emptyCells.Count > 0)
        {
            return emptyCells[(int)Mathf.Floor(UnityEngine.Random.value * emptyCells.Count)];
        }

        return null;
    }

    /// <summary>
    /// An empty neighbour for a slide needs an empty cell, so this gives the same result as matches
    /// or slides.
    /// </summary>
    public bool movesAvailable()
    {
        bool cellsAvailable = this.cellsAvailable();
        bool matchesAvailable = this.tileMatchesAvailable();
        bool moveAvailable = this.tileMoveAvailable();

        if (!cellsAvailable && !matchesAvailable)
            return false;
        if (!matchesAvailable && !moveAvailable)
            return false;

        return true;
    }

    public bool cellsAvailable()
    {
        foreach (SimCell cell in grid)
        {
            if (cell == null)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Checks the four neighbours of every cell. Leafed blocks and non-Normal blocks never match,
    /// and walls block a match.
    /// </summary>
    public bool tileMatchesAvailable()
    {
        {
            SimCell tile;

            for (int i = 0; i < mapSizeX; i++)
            {
                for (int j = 0; j < mapSizeY; j++)
                {
                    tile = grid[i, j];

                    if (tile != null)
                    {
                        for (int direction = 0; direction < 4; direction++)
                        {
                            IntVector vector = getVector((DRAG_DIRECTION)(direction + 1));
                            IntVector next = new IntVector(i + vector.x, j + vector.y);

                            SimCell nextCell = WithinBounds(next) ? grid[next.x, next.y] : null;

                            if(nextCell != null && nextCell.blockType == BlockType.Normal && !nextCell.isLeaf && tile.blockType == BlockType.Normal && !tile.isLeaf)
                            {
                                // A pair is rejected here only when both blocks have vines.
                                // Because each pair is checked from both sides, the vine-free
                                // block can still move into the vine one, as it can in a swipe.
                                if (tile.isVine && nextCell.isVine)
                                    continue;
                                if (nextCell.uid == tile.uid && !CheckBricks(i, j, vector))
                                    return true;
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// True when some Normal or Wood block without a vine has an empty neighbour with no wall in
    /// between.
    /// </summary>
    public bool tileMoveAvailable()
    {
        {
            SimCell tile;

            for (int i = 0; i < mapSizeX; i++)
            {
                for (int j = 0; j < mapSizeY; j++)
                {
                    tile = grid[i, j];

                    if (tile != null)
                    {
                        for (int direction = 0; direction < 4; direction++)
                        {
                            IntVector vector = getVector((DRAG_DIRECTION)(direction + 1));
                            IntVector next = new IntVector(i + vector.x, j + vector.y);

                            // An off-board neighbour is replaced by the block itself, so it never
                            // counts as empty.
                            SimCell nextCell = WithinBounds(next) ? grid[next.x, next.y] : tile;

                            if (nextCell == null && !tile.isVine)
                            {
                                switch (tile.blockType)
                                {
                                    case BlockType.Normal:
                                    case BlockType.Wood:
                                        {
                                            if (!CheckBricks(i, j, vector))
                                                return true;
                                            break;
                                        }
                                }
                            }
                        }

                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Index 0 is the zero step. Indexes 1 to 4 are the unit steps, in the order -y, +y, -x, +x.
    /// </summary>
    public IntVector getVector(DRAG_DIRECTION direction)
    {


        IntVector[] vector = new IntVector[] {
        new IntVector(0,0),
        new IntVector(0,-1),
        new IntVector(0,1),
        new IntVector(-1,0),
        new IntVector(1,0)
    };

        return vector[(int)direction];
    }

    /// <summary>
    /// Steps from cellpos along vector until the next cell is off the board, occupied, or behind a
    /// wall. cellpos is changed in place and ends on the stopping cell.
    /// </summary>
    public FarthestData FindFarthestPosition(IntVector cellpos, IntVector vector)
    {
        IntVector previous = new IntVector(0, 0);

        do
        {
            previous.x = cellpos.x;
            previous.y = cellpos.y;
            cellpos.x = previous.x + vector.x;
            cellpos.y = previous.y + vector.y;
        } while (WithinBounds(cellpos) && (grid[cellpos.x, cellpos.y] == null && !CheckBricks(previous.x, previous.y, vector)));


        // When the first step is already blocked, farthest equals the start, and the caller then
        // neither slides nor moves the block.
        return new FarthestData(previous, cellpos);
    }

    public bool WithinBounds(IntVector pos)
    {

        return pos.x > -1 && pos.x < this.mapSizeX && pos.y > -1 && pos.y < this.mapSizeY;
    }

    /// <summary>
    /// Chooses the rate row for highNumber within the group with this id. The last group with that
    /// id wins. The row has 12 weights, one each for the values 2 to 4096.
    /// </summary>
    Weighted_Randomizer.IWeightedRandomizer<int> UpdateCreationTable(int id, int highNumber)
    {
        int[] rates = null;
        foreach (CreationLevelGroup g in this.creationTable.table)
        {
            if (g.id == id)
            {
                //하이넘버가 그룹 내 하이넘버 검색결과가 없을시 
                for (int i = 0; i < g.group.Count; i++)
                {
                    // Takes an exact match first. Otherwise it takes the last row below
                    // highNumber, or the first row when all rows are higher. Example: rows for 64,
                    // 128 and 512 with highNumber 256 pick the row for 128; highNumber 1024 picks
                    // the row for 512.
                    if (g.group[i].highNumber == highNumber)
                    {
                        rates = g.group[i].creationTable;
                        break;
                    }
                    else if (g.group[i].highNumber > highNumber)
                    {
                        if (i == 0)
                            rates = g.group[i].creationTable;
                        else
                            rates = g.group[i - 1].creationTable;
                        break;
                    }
                    else
                        rates = g.group[i].creationTable;
                }
            }
        }
        // Adds each value with its weight, so the randomizer returns values in proportion to their
        // weights.
        Weighted_Randomizer.IWeightedRandomizer<int> newCreationtable = new Weighted_Randomizer.StaticWeightedRandomizer<int>();

        string debug = "highnum : " + highNumber + " set : ";
        for (int i = 0; i < 12; i++)
        {
            debug += rates[i] + ",";
            newCreationtable.Add((int)Mathf.Pow(2, i + 1), rates[i]);
        }
        return newCreationtable;
    }

}
