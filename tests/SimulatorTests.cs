/*
 * Tests the Simulator on small stage files. Each test builds StageData with the C, T, Stage and
 * Wall helpers. Load writes that data as JSON into this instance's temp folder and passes the path
 * to Simulator.Setup. MovePanelTest then plays swipes, and the asserts read grid, tile and the
 * counters. The constructor creates the folder and seeds Unity's random generator before any Load,
 * and Dispose deletes the folder together with every stage file written to it.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stage rules the Simulator plays, on stage files written to a temp folder.
public class SimulatorTests : IDisposable
{
    const DRAG_DIRECTION L = DRAG_DIRECTION.LEFT, R = DRAG_DIRECTION.RIGHT, U = DRAG_DIRECTION.UP, D = DRAG_DIRECTION.DOWN;

    /// <summary>
    /// xUnit builds a new instance for each test, so the Guid gives every test its own folder and
    /// no stage files are shared.
    /// </summary>
    readonly string m_Dir = Path.Combine(Path.GetTempPath(), "simtests_" + Guid.NewGuid().ToString("N"));

    public SimulatorTests()
    {
        Directory.CreateDirectory(m_Dir);
        // A fixed seed makes any random choice the Simulator makes repeat from run to run.
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        Directory.Delete(m_Dir, true);
    }

    /// <summary>
    /// The uid is the block's number, as Uid and the asserts read it; left at its defaults, C makes
    /// a plain Normal block with no attributes.
    /// </summary>
    static CellData C(int uid, int x, int y, BlockType type = BlockType.Normal, CellType1 a1 = CellType1.None, int v1 = 0, CellType2 a2 = CellType2.None, CellType3 a3 = CellType3.None)
    {
        return new CellData { uid = uid, x = x, y = y, blockType = type, attrType1 = a1, attrValue1 = v1, attrType2 = a2, attrType3 = a3 };
    }

    static TileData T(int x, int y, int floor, int flag = 0)
    {
        // floor is the number of cracks left; flag is the number that must land on the tile, kept
        // in targetBlock.
        return new TileData { x = x, y = y, floor = floor, targetBlock = flag };
    }

    // No spawns (creationLimit 0); a Score mission out of reach unless a test sets its own.
    static StageData Stage(params CellData[] cells)
    {
        StageData data = new StageData { mapType = MapMissionType.Score, mapSize = MAPSIZE.MAP_4x4, moveLimitArray = new[] { 20 }, clearScore = 100000, clearStar2 = 100000, clearStar3 = 100000, creationLimitTable = new[] { 1 } };
        data.stages.AddRange(cells);
        return data;
    }

    // The wall between two neighbouring cells, on the doubled grid of a size x size map.
    static void Wall(StageData data, int size, int x1, int y1, int x2, int y2)
    {
        // Cell (x, y) sits at (2x, 2y) on a doubled grid, so a wall sits at the sum of two
        // neighbours' coordinates. For a 4x4 map there are 7 columns: the wall between (0,0) and
        // (1,0) is index 1, and between (1,1) and (2,1) it is 3 + 2 * 7 = 17.
        int columns = 2 * size - 1;
        // The array is only created while empty, so several walls add to the same array.
        if (data.bricks.Length == 0)
        {
            data.bricks = new bool[columns * columns];
        }
        data.bricks[(x1 + x2) + (y1 + y2) * columns] = true;
    }

    Simulator Load(StageData data)
    {
        string path = Path.Combine(m_Dir, Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(path, JsonUtility.ToJson(data));
        Simulator sim = new Simulator();
        sim.Setup(path);
        return sim;
    }

    static int Uid(Simulator sim, int x, int y)
    {
        // An empty cell reads as 0, so rows with gaps compare as whole arrays.
        return sim.grid[x, y] == null ? 0 : sim.grid[x, y].uid;
    }

    [Fact]
    public void SwipesFollowTheGameAxesAndEachBlockMergesOncePerSwipe()
    {
        // Row 0 (2,2,4) gives 4,4: the new 4 does not merge again in the same swipe. Row 2
        // (2,2,2,2) gives 4,4, and the 8 slides to (0,3). Score 4 + 4 + 4 = 12.
        Simulator sim = Load(Stage(C(2, 0, 0), C(2, 1, 0), C(4, 2, 0), C(2, 0, 2), C(2, 1, 2), C(2, 2, 2), C(2, 3, 2), C(8, 2, 3)));
        sim.MovePanelTest(L);
        Assert.Equal(new[] { 4, 4, 0, 0 }, new[] { Uid(sim, 0, 0), Uid(sim, 1, 0), Uid(sim, 2, 0), Uid(sim, 3, 0) });
        Assert.Equal(new[] { 4, 4, 0, 0 }, new[] { Uid(sim, 0, 2), Uid(sim, 1, 2), Uid(sim, 2, 2), Uid(sim, 3, 2) });
        Assert.Equal(8, Uid(sim, 0, 3));
        Assert.Equal(12, sim.score);
        Assert.Equal(1, sim.moveCount);

        sim.MovePanelTest(R);
        Assert.Equal(8, Uid(sim, 3, 0));
        Assert.Equal(8, Uid(sim, 3, 3));
        // Down moves toward y = 0. The 8s at y0 and y2 merge there into 16, and the 8 from y3
        // stops at y1.
        sim.MovePanelTest(D);
        Assert.Equal(new[] { 16, 8 }, new[] { Uid(sim, 3, 0), Uid(sim, 3, 1) });
        // Up moves toward y = 3, so the 8 leads at (3,3) and the 16 follows at (3,2).
        sim.MovePanelTest(U);
        Assert.Equal(new[] { 8, 16, 0 }, new[] { Uid(sim, 3, 3), Uid(sim, 3, 2), Uid(sim, 3, 0) });

        // 4096 is the top number: two of them give 4096 again, as on the game's board.
        sim = Load(Stage(C(4096, 0, 0), C(4096, 1, 0)));
        sim.MovePanelTest(L);
        Assert.Equal(4096, Uid(sim, 0, 0));
        Assert.Equal(4096, sim.score);
    }

    [Fact]
    public void ReverseHalvesAndBombRemovesBoth()
    {
        Simulator sim = Load(Stage(C(4, 0, 0, a1: CellType1.Reverse), C(4, 1, 0),
            C(2, 0, 1), C(2, 1, 1, a1: CellType1.Reverse),
            C(4, 0, 2, a1: CellType1.Reverse), C(4, 1, 2, a1: CellType1.Reverse),
            C(2, 0, 3, a1: CellType1.Bomb), C(2, 1, 3)));
        // A Reverse beside a plain block halves: 4 gives 2, scores 2 and drops the attribute. A
        // pair of 2s also gives 2. Two Reverses double 4 to 8. The Bomb pair leaves both cells
        // empty and adds nothing to the score.
        sim.MovePanelTest(L);
        Assert.Equal(2, Uid(sim, 0, 0));
        Assert.Equal(CellType1.None, sim.grid[0, 0].attrType1);
        Assert.Equal(2, Uid(sim, 0, 1));
        Assert.Equal(8, Uid(sim, 0, 2));
        Assert.Null(sim.grid[0, 3]);
        Assert.Null(sim.grid[1, 3]);
        Assert.Equal(2 + 2 + 8, sim.score);
    }

    [Fact]
    public void BricksBlockSlidesAndMerges()
    {
        StageData data = Stage(C(2, 0, 0), C(2, 1, 0), C(4, 3, 1));
        Wall(data, 4, 0, 0, 1, 0);
        Wall(data, 4, 1, 1, 2, 1);
        Simulator sim = Load(data);
        // The only equal neighbours, the two 2s, stand across a wall.
        Assert.False(sim.tileMatchesAvailable());
        // The 4 slides left from (3,1) and stops at (2,1) against the second wall.
        sim.MovePanelTest(L);
        Assert.Equal(new[] { 2, 2 }, new[] { Uid(sim, 0, 0), Uid(sim, 1, 0) });
        Assert.Equal(4, Uid(sim, 2, 1));
        Assert.Equal(0, sim.score);
    }

    [Fact]
    public void WoodSlidesStoneStaysVineHoldsUntilMergedInto()
    {
        Simulator sim = Load(Stage(C(0, 3, 0, BlockType.Wood), C(0, 3, 1, BlockType.Stone), C(2, 3, 2, a2: CellType2.Vine), C(2, 0, 2), C(0, 0, 3, BlockType.Wood), C(0, 1, 3, BlockType.Wood)));
        // Stone stays put, the vine block holds at (3,2), and the woods in row 3 are already at
        // the edge.
        sim.MovePanelTest(L);
        Assert.Equal(BlockType.Wood, sim.grid[0, 0].blockType);
        Assert.Equal(BlockType.Stone, sim.grid[3, 1].blockType);
        Assert.Equal(CellType2.Vine, sim.grid[3, 2].attrType2);

        // The 2 from (0,2) merges into the vine block, which clears the vine. Wood slides but
        // never merges.
        sim.MovePanelTest(R);
        Assert.Equal(BlockType.Wood, sim.grid[3, 0].blockType);
        Assert.Equal(4, Uid(sim, 3, 2));
        Assert.Equal(CellType2.None, sim.grid[3, 2].attrType2);
        Assert.Equal(BlockType.Wood, sim.grid[2, 3].blockType);
        Assert.Equal(BlockType.Wood, sim.grid[3, 3].blockType);
    }

    [Fact]
    public void MergesWearDownBushesAndLeavesBeside()
    {
        Simulator sim = Load(Stage(C(2, 0, 0), C(2, 1, 0), C(4, 2, 0), C(0, 0, 1, BlockType.Bush2),
            C(8, 0, 2, a3: CellType3.Leave2), C(8, 1, 2), C(2, 0, 3), C(2, 1, 3), C(4, 2, 3)));
        // The merge at (0,0) wears the bush beside it down from Bush2 to Bush1, and the merge at
        // (0,3) does the same to the leaves at (0,2). The 8 under leaves does not merge.
        sim.MovePanelTest(L);
        Assert.Equal(BlockType.Bush1, sim.grid[0, 1].blockType);
        Assert.Equal(CellType3.Leave1, sim.grid[0, 2].attrType3);
        Assert.Equal(8, Uid(sim, 1, 2));

        // The second merges clear the bush (bushCount 1) and the leaves. Only then do the 8s
        // merge.
        sim.MovePanelTest(L);
        Assert.Null(sim.grid[0, 1]);
        Assert.Equal(1, sim.bushCount);
        Assert.Equal(CellType3.None, sim.grid[0, 2].attrType3);
        sim.MovePanelTest(L);
        Assert.Equal(16, Uid(sim, 0, 2));
    }

    [Fact]
    public void MergesCrackFloorsAndFlagsClearUnderTheirNumber()
    {
        StageData floors = Stage(C(2, 0, 0), C(2, 1, 0), C(4, 2, 0));
        floors.tiles.Add(T(0, 0, 2));
        Simulator sim = Load(floors);
        // Each merge on (0,0) removes one floor: 2 goes to 1, then the tile is cleared and
        // tileCount counts it.
        sim.MovePanelTest(L);
        Assert.Equal(1, sim.tile[0, 0].floor);
        sim.MovePanelTest(L);
        Assert.Null(sim.tile[0, 0]);
        Assert.Equal(1, sim.tileCount);

        StageData flags = Stage(C(4, 0, 1), C(4, 0, 2), C(2, 3, 0));
        flags.tiles.Add(T(0, 0, 0, 8));
        flags.tiles.Add(T(3, 0, 0, 4));
        sim = Load(flags);
        // The 4s merge into 8 at (0,0) and clear its flag. The 2 on the 4-flag does not match, so
        // that flag stays.
        sim.MovePanelTest(D);
        Assert.Null(sim.tile[0, 0]);
        Assert.Equal(4, sim.tile[3, 0].targetBlock);
        Assert.Equal(1, sim.flagCount);
    }

    [Fact]
    public void TimeBombEndsTheGameAtZeroUnlessMerged()
    {
        Simulator sim = Load(Stage(C(2, 0, 0, a1: CellType1.TimeBomb, v1: 2), C(4, 3, 3)));
        // The count drops on every swipe, even when the block does not move.
        sim.MovePanelTest(L);
        Assert.Equal(1, sim.grid[0, 0].attrValue1);
        Assert.False(sim.over);
        sim.MovePanelTest(R);
        Assert.True(sim.over);

        sim = Load(Stage(C(2, 0, 0, a1: CellType1.TimeBomb, v1: 1), C(2, 1, 0), C(4, 3, 3)));
        sim.MovePanelTest(L);
        Assert.Equal(CellType1.None, sim.grid[0, 0].attrType1);
        Assert.False(sim.over);
    }

    [Fact]
    public void EachMissionClearsOnItsGoal()
    {
        // First Down merges nothing, so no mission clears. Left then merges the 2s into a 4 on
        // (0,0), which meets each goal: one 4, a score of 4, the 4-flag, the cracked floor, the
        // bush beside the merge, or the fruit block merged.
        foreach (MapMissionType type in Enum.GetValues(typeof(MapMissionType)))
        {
            StageData data = Stage(C(2, 0, 0, a1: type == MapMissionType.Fruit ? CellType1.Fruit : CellType1.None), C(2, 1, 0), C(16, 3, 3));
            data.mapType = type;
            if (type == MapMissionType.Basic)
            {
                data.conditionClears.Add(new ConditionClearData { blockID = 4, count = 1 });
            }
            if (type == MapMissionType.Score)
            {
                data.clearScore = 4;
            }
            if (type == MapMissionType.Flag || type == MapMissionType.Tile)
            {
                data.tiles.Add(type == MapMissionType.Flag ? T(0, 0, 0, 4) : T(0, 0, 1));
            }
            if (type == MapMissionType.Bush)
            {
                data.stages.Add(C(0, 0, 1, BlockType.Bush1));
            }
            Simulator sim = Load(data);
            sim.MovePanelTest(D);
            Assert.False(sim.missionClear, type.ToString());
            sim.MovePanelTest(L);
            Assert.True(sim.missionClear, type.ToString());
        }
    }

    [Fact]
    public void ClearAddsTheMoveBonusThenCountsStars()
    {
        StageData data = Stage(C(2, 0, 0), C(2, 1, 0));
        data.moveLimitArray = new[] { 3 };
        data.clearScore = 4;
        data.clearStar2 = 200;
        data.clearStar3 = 300;
        Simulator sim = Load(data);
        sim.MovePanelTest(L);
        // Two moves left: the 4 doubles twice (16) and 2 x 100; then each block adds twice its number.
        Assert.True(sim.missionClear);
        Assert.Equal(16, Uid(sim, 0, 0));
        Assert.Equal(4 + 200 + 32, sim.score);
        Assert.Equal(2, sim.star);
    }

    [Fact]
    public void ComboScoreGrowsWithEachMergingSwipe()
    {
        // Each Left halves the chain: 2,2,4,8,16,32 becomes 4,4,8,16,32, then 8,8,16,32, and so
        // on. From the second swipe on, each score adds 10 times the combo. The fifth swipe adds a
        // further 100.
        StageData data = Stage(C(2, 0, 0), C(2, 1, 0), C(4, 2, 0), C(8, 3, 0), C(16, 4, 0), C(32, 5, 0));
        data.mapSize = MAPSIZE.MAP_6x6;
        Simulator sim = Load(data);
        int[] expected = { 4, 4 + 8 + 20, 32 + 16 + 30, 78 + 32 + 40, 150 + 64 + 50 + 100 };
        for (int i = 0; i < expected.Length; i++)
        {
            sim.MovePanelTest(L);
            Assert.Equal(i + 1, sim.comboCount);
            Assert.Equal(expected[i], sim.score);
        }
        // A swipe that moves nothing keeps the combo and scores nothing.
        sim.MovePanelTest(L);
        Assert.Equal(364, sim.score);
        // The 64 slides without merging, which resets the combo to 0.
        sim.MovePanelTest(R);
        Assert.Equal(0, sim.comboCount);
        Assert.Equal(364, sim.score);
    }

    [Fact]
    public void GameEndsOnAFullBoardOrWhenMovesRunOut()
    {
        StageData full = Stage();
        full.mapSize = MAPSIZE.MAP_3x3;
        for (int i = 0; i < 9; i++)
        {
            // 2s and 4s alternate across the 3x3 board, so no two neighbours match in either
            // direction.
            full.stages.Add(C((i % 2) == 0 ? 2 : 4, i % 3, i / 3));
        }
        Simulator sim = Load(full);
        sim.MovePanelTest(L);
        Assert.True(sim.over);
        // The swipe that finds no move ends the game without counting as a move.
        Assert.Equal(0, sim.moveCount);

        StageData moves = Stage(C(2, 3, 3));
        moves.moveLimitArray = new[] { 1 };
        sim = Load(moves);
        sim.MovePanelTest(L);
        Assert.False(sim.over);
        // With no moves left the swipe ends the game, and the 2 stays at (0,3).
        sim.MovePanelTest(R);
        Assert.True(sim.over);
        Assert.Equal(2, Uid(sim, 0, 3));
    }
}
