using UnityEngine;
using Xunit;

// Stage mode from the lobby, through the host's scene and commands.
public class StageTests
{
    // Seed 1, stage 1 (Basic: two 8s in 7 moves): the 8s are made on the 2nd and 6th swipe.
    static readonly string[] ClearStage1 = { "left", "left", "right", "up", "right", "up" };
    static readonly string[] OutOfMovesStage1 = { "left", "left", "down", "left", "down", "left", "down" };

    // Stage N from the lobby of a player who has opened every stage.
    static string Play(TestWorld w, int stage, params string[] swipes)
    {
        PlayerData.instance.lastOpenLevel = Data_Manager.MAX_STAGE - 1;
        w.Run("tap MainSceneScript.Button_Stage " + stage);
        string screen = w.Run("tap MissionStagePopup.Button_Close");
        foreach (string s in swipes)
        {
            screen = w.Run("swipe " + s);
        }
        return screen;
    }

    static Data_Manager Dm { get { return Data_Manager.Instance; } }

    static Panel_Script At(int x, int y)
    {
        return Dm.m_BlockCreate_Manager.m_Panel_Array[x, y];
    }

    static bool Open(string window)
    {
        GameObject go = Host.Commands.FindObject(window, false);
        return go != null && go.activeInHierarchy;
    }

    static int MovesLeft()
    {
        return int.Parse(Dm.m_TopInfo_Stage.stageMissionInfo.moveCnt.text);
    }

    // On a new save only stage 1 opens; once it is cleared stage 2 opens with the file's size,
    // blocks, obstacles, flags and bricks, the mission popup, targets and moves.
    [Fact]
    public void StageFromTheLobbyLaysOutItsFileAndMission()
    {
        using (TestWorld w = new TestWorld())
        {
            foreach (int stage in new[] { 0, 2, 7 })
            {
                w.Run("tap MainSceneScript.Button_Stage " + stage);
                Assert.Equal(GameMode.StageSelect, MainSceneScript.mode);
            }
            w.Run("tap MainSceneScript.Button_Stage 1");
            w.Run("tap MissionStagePopup.Button_Close");
            foreach (string s in ClearStage1)
            {
                w.Run("swipe " + s);
            }
            w.Run("wait 10");
            w.Run("tap ResultStagePopup.GotoMain");
            w.Run("tap MainSceneScript.Button_Stage 7");
            Assert.Equal(GameMode.StageSelect, MainSceneScript.mode);
            w.Run("tap MainSceneScript.Button_Stage 2");
            Assert.Equal(GameMode.Stage, MainSceneScript.mode);
            Assert.Equal(1, MainSceneScript.stageNum);
            BGPanel_Script[,] tiles = Dm.m_BGPanel_Manager.m_BG_List;
            Assert.Equal(4, tiles.GetLength(0));
            Assert.Equal(8, tiles[0, 0].targetFlag);
            Assert.Equal(4, tiles[3, 3].targetFlag);
            Assert.Equal(BlockType.Stone, At(2, 1).cellType);
            Assert.Equal(4, At(1, 0).m_BlockNum);
            Assert.True(Dm.m_BlockCreate_Manager.CheckBricks(1, 2, DRAG_DIRECTION.RIGHT));
            Assert.Equal(5, Dm.m_BlockCreate_Manager.m_Panel_List.Count);
            MissionStagePopup popup = TestWorld.Find<MissionStagePopup>();
            Assert.True(popup.gameObject.activeInHierarchy);
            Assert.Equal("Flag", popup.m_MissionText.text);
            Assert.Equal("6", popup.m_MoveText.text);
            Assert.StartsWith("the window MissionStagePopup covers the board", w.Run("swipe right"));
            Assert.Equal(new[] { "100", "300", "450" }, System.Array.ConvertAll(Dm.m_TopInfo_Stage.m_TargetScore, t => t.text));
            Assert.Equal(6, MovesLeft());
        }
    }

    // Bricks stop slides, stone stays, vines hold, a bomb merge removes both, time bombs and
    // moves count down.
    [Fact]
    public void SwipesPlayTheStageRules()
    {
        using (TestWorld w = new TestWorld())
        {
            Play(w, 2, "right");
            Assert.Equal(2, At(1, 2).m_BlockNum);
            Assert.Null(At(2, 2));
            Assert.Equal(BlockType.Stone, At(2, 1).cellType);
            Assert.Equal(5, MovesLeft());
        }
        using (TestWorld w = new TestWorld())
        {
            Play(w, 3, "down");
            Assert.Null(At(2, 0));
            Assert.Null(At(2, 1));
            Assert.Equal(CellType2.Vine, At(0, 4).attrType2);
            Assert.Equal(8, At(4, 1).timeBombCount);
            Assert.Equal(0, Dm.m_Score);
            Assert.Equal(19, MovesLeft());
        }
        // Stage 1's 4r onto a 4 halves to 2 (score 2); with both Reverse they double to 8, as in the
        // Simulator, and the 8 goes to the Basic mission.
        foreach (CellType1 other in new[] { CellType1.None, CellType1.Reverse })
        {
            using (TestWorld w = new TestWorld())
            {
                Play(w, 1);
                At(3, 0).attrType1 = other;
                w.Run("swipe down");
                Assert.Equal(other == CellType1.None ? 2 : 8, Dm.m_Score);
            }
        }
    }

    // The mission met, the move bonus, the result with stars, first-clear coins and the best
    // score saved; Next loads the next stage.
    [Fact]
    public void ClearShowsTheResultAndNextLoadsTheNextStage()
    {
        using (TestWorld w = new TestWorld())
        {
            Play(w, 1, ClearStage1);
            Assert.True(Dm.isGameOver);
            w.Run("wait 10");
            Assert.True(Open("ResultStagePopup"));
            ScoreData score = PlayerData.instance.GetScore(0);
            Assert.Equal(1, score.star);
            Assert.Equal(228, score.score);
            Assert.Equal(1, PlayerData.instance.totalStar);
            Assert.Equal(10, PlayerData.instance.Coin);
            Assert.Equal("x 1", TestWorld.Find<ResultStagePopup>().m_totalstar.text);
            w.Run("tap ResultStagePopup.GotoNext");
            Assert.Equal(1, MainSceneScript.stageNum);
            Assert.True(Open("MissionStagePopup"));
        }
    }

    // Out of moves opens the chance popup with CHANCE_01; giving up shows the failed window.
    [Fact]
    public void OutOfMovesOffersAChanceAndGivingUpFails()
    {
        using (TestWorld w = new TestWorld())
        {
            Play(w, 1, OutOfMovesStage1);
            Assert.Equal(MENU_STATE.CONTINUE, Dm.state);
            Assert.Equal("Out of moves!", TestWorld.Find<ChancePopup>().failText.text);
            Assert.Equal(1, PlayerData.instance.GetScore(0).failCount);
            w.Run("click btnGiveUp");
            Assert.True(Open("StageFailed"));
            Assert.Equal(0, PlayerData.instance.GetScore(0).star);
        }
    }

    // All clear gives every stage 3 stars, reset clears them, gold adds 100000 coins.
    [Fact]
    public void DebugHandlersDoWhatTheySay()
    {
        using (TestWorld w = new TestWorld())
        {
            w.Run("tap Button_Manager.Button_StageAllClear");
            Assert.All(System.Linq.Enumerable.Range(0, 6), i => Assert.Equal(3, PlayerData.instance.GetScore(i).star));
            Assert.Equal(5, PlayerData.instance.lastOpenLevel);
            w.Run("tap Button_Manager.Button_StageReset");
            Assert.Empty(PlayerData.instance.scoreList);
            Assert.Equal(0, PlayerData.instance.lastOpenLevel);
            w.Run("tap Button_Manager.Button_Gold");
            Assert.Equal(100000, PlayerData.instance.Coin);
        }
    }

    // The 10th clear opens the rating popup on Next; its choice goes on to the next stage.
    [Fact]
    public void TenthClearAsksForARatingThenGoesOn()
    {
        using (TestWorld w = new TestWorld())
        {
            PlayerPrefs.SetInt("StageClear", 9);
            Play(w, 1, ClearStage1);
            w.Run("wait 10");
            w.Run("tap ResultStagePopup.GotoNext");
            Assert.True(Open("RatePopup"));
            Assert.Equal(0, MainSceneScript.stageNum);
            w.Run("tap RatePopup.Button_Later");
            Assert.Equal(1, PlayerPrefs.GetInt("RateIgnore", 0));
            Assert.Equal(1, MainSceneScript.stageNum);
            Assert.False(Open("RatePopup"));
        }
    }

    // The rules the stage rests on. Each loss has its own text; continuing (300 coins) gives moves
    // back, bomb time back, or removes the 3 smallest plain blocks.
    [Fact]
    public void EachLossHasItsTextAndContinueMendsIt()
    {
        using (TestWorld w = new TestWorld())
        {
            w.Run("tap Button_Manager.Button_Gold");
            Play(w, 1, OutOfMovesStage1);
            w.Run("click btnContinue");
            w.Run("wait 2");
            Assert.False(Dm.isGameOver);
            Assert.Equal(5, MovesLeft());
            Assert.Equal(99700, PlayerData.instance.Coin);
        }
        using (TestWorld w = new TestWorld())
        {
            w.Run("tap Button_Manager.Button_Gold");
            Play(w, 3, "right", "down", "right", "down", "right", "down", "right", "down", "right", "down");
            Assert.Equal("A time bomb went off!", TestWorld.Find<ChancePopup>().failText.text);
            w.Run("click btnContinue");
            w.Run("wait 2");
            Assert.Equal(5, Dm.m_BlockCreate_Manager.m_Panel_List.Find(p => p.attrType1 == CellType1.TimeBomb).timeBombCount);
        }
        using (TestWorld w = new TestWorld(3))
        {
            w.Run("tap Button_Manager.Button_Gold");
            Play(w, 5, "up", "down", "up", "down", "up", "down", "up", "down", "up");
            Assert.Equal("The board is full!", TestWorld.Find<ChancePopup>().failText.text);
            w.Run("click btnContinue");
            Assert.Equal(6, Dm.m_BlockCreate_Manager.m_Panel_List.Count);
            Assert.Equal(MENU_STATE.NONE, Dm.state);
        }
    }

    // The Basic mission clears on its last number only; stars by the targets; the first-clear
    // coins once; the 10th total star pays GOLD_STAR_10; the rating is not asked once ignored
    // three times; Retry replays the stage, Main menu goes to the lobby.
    [Fact]
    public void MissionStarsAndRewardsCountOnceAndResultNavigates()
    {
        using (TestWorld w = new TestWorld())
        {
            for (int i = 1; i <= 3; i++)
            {
                PlayerData.instance.GetScore(i).star = 3;
            }
            PlayerData.instance.totalStar = 9;
            PlayerPrefs.SetInt("StageClear", 9);
            PlayerPrefs.SetInt("RateIgnore", 3);
            // Both plays get the same spawns.
            UnityEngine.Random.InitState(3);
            Play(w, 1, "left", "left");
            Assert.False(Dm.isGameOver);
            foreach (string s in new[] { "right", "up", "right", "up", "" })
            {
                w.Run(s.Length > 0 ? "swipe " + s : "wait 10");
            }
            Assert.Equal(1, PlayerData.instance.GetScore(0).star);
            Assert.Equal(10, PlayerData.instance.totalStar);
            Assert.Equal(210, PlayerData.instance.Coin);
            w.Run("tap ResultStagePopup.GotoRetry");
            Assert.False(Open("RatePopup"));
            Assert.Equal(0, MainSceneScript.stageNum);
            UnityEngine.Random.InitState(3);
            Play(w, 1, ClearStage1);
            w.Run("wait 10");
            Assert.True(Open("ResultStagePopup"));
            Assert.Equal(210, PlayerData.instance.Coin);
            Assert.Equal(10, PlayerData.instance.totalStar);
            w.Run("tap ResultStagePopup.GotoMain");
            Assert.Equal(GameMode.StageSelect, MainSceneScript.mode);
        }
    }
}
