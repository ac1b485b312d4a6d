/*
 * Drives Classic mode through TestWorld's scripted commands (tap a handler, swipe, click, wait)
 * and reads the results from the Data_Manager singleton, the board's panel array and PlayerPrefs.
 * The helpers reach the lobby with the daily reward claimed, optionally open Classic, or first
 * write a save file into the world's data folder so that Classic resumes a chosen board. Every
 * caller of Saved writes the file before it taps Button_Classic. Numbers and Board turn the panel
 * array into a sorted list or a flat string, so boards can be compared before and after a step.
 * The later tests check the merge, continue and save rules that the journeys rely on.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Lean.Localization;
using UnityEngine;
using Xunit;

// Classic mode from a new game to the result, then the rules they rest on (the game's
// own merge path, the continue's block removal, the Classic save).
public class ClassicTests
{
    static Data_Manager Dm { get { return Data_Manager.Instance; } }

    // The lobby, daily reward taken.
    static TestWorld Lobby(int seed = 1)
    {
        // A new world opens on the daily reward window in state DAILY_REWARD, so the reward is
        // claimed first. The seed goes straight to TestWorld, and the game-over tests here pass 4.
        TestWorld w = new TestWorld(seed);
        w.Run("tap DailyRewardPopup.GetButton");
        return w;
    }

    static TestWorld Classic(int seed = 1)
    {
        TestWorld w = Lobby(seed);
        w.Run("tap MainSceneScript.Button_Classic");
        return w;
    }

    // A Classic game saved earlier (Data_Manager.SaveGameData's file): number, x, y per block.
    static void Saved(TestWorld w, int score, params int[] blocks)
    {
        // m_TempAddScore is given an empty list instead of being left at its default.
        GAMESCENE_DATA data = new GAMESCENE_DATA { m_Score = score, m_TempAddScore = new List<int>() };
        // Blocks come as flat triples of number, x and y. For example, 2,0,0, 2,0,1, 4,1,0 puts 2s
        // at (0,0) and (0,1) and a 4 at (1,0). A length that is not a multiple of 3 throws out of
        // range.
        for (int i = 0; i < blocks.Length; i += 3)
        {
            data.m_PanelList.Add(new PANEL_DATA { m_BlockNum = blocks[i], m_PosX = blocks[i + 1], m_PosY = blocks[i + 2], blockType = BlockType.Normal });
        }
        // File.Create replaces any earlier save in the world's data folder.
        using (FileStream f = File.Create(Path.Combine(w.DataPath, "GameSceneData.bin")))
        {
            new BinaryFormatter().Serialize(f, data);
        }
    }

    static Panel_Script At(int x, int y)
    {
        // The array is indexed [x, y], and null is an empty cell.
        return Dm.m_BlockCreate_Manager.m_Panel_Array[x, y];
    }

    // The numbers on the board, smallest first.
    static List<int> Numbers()
    {
        // Cast flattens the 2D array, empty cells are dropped and duplicates are kept. The sort
        // makes two lists equal when they hold the same numbers in any places, so a board of 4 . 2
        // gives [2, 4].
        return Dm.m_BlockCreate_Manager.m_Panel_Array.Cast<Panel_Script>().Where(p => p != null).Select(p => p.m_BlockNum).OrderBy(n => n).ToList();
    }

    static string Board()
    {
        // Cast walks y fastest for each x, and empty cells print as ".". Two equal strings mean
        // the same numbers in the same cells.
        return string.Join(" ", Dm.m_BlockCreate_Manager.m_Panel_Array.Cast<Panel_Script>().Select(p => p == null ? "." : p.m_BlockNum.ToString()));
    }

    // Swipes round until the continue offer is up.
    static void PlayToGameOver(TestWorld w)
    {
        string[] dirs = { "up", "right", "down", "left" };
        // The loop cycles the four directions and stops at the continue offer or after 400 swipes.
        // A game that has not ended by then fails the asserts below and does not loop on.
        for (int i = 0; i < 400 && Dm.state != MENU_STATE.CONTINUE; i++)
        {
            w.Swipe(dirs[i % 4]);
        }
        Assert.True(Dm.isGameOver);
        Assert.True(Dm.m_GameOver_Window.activeSelf);
    }

    [Fact]
    public void J4_NewClassicGameHasTwoBlocksScoreZeroAndTheBest()
    {
        using (TestWorld w = Lobby())
        {
            // The best score is set before Classic opens, so the top bar shows 120.
            PlayerPrefs.SetInt("HighScore", 120);
            w.Run("tap MainSceneScript.Button_Classic");
            Assert.Equal(GameMode.Classic, MainSceneScript.mode);
            // 16 panels make the 4×4 board.
            Assert.Equal(16, Dm.m_BlockCreate_Manager.m_Panel_Array.Length);
            Assert.Equal(2, Numbers().Count);
            Assert.Equal(0, Dm.m_Score);
            Assert.Equal("120", Dm.m_TopInfo_Classic.highScore.text);
        }
    }

    [Fact]
    public void J5_SwipeMergesScoresKeepsTheBestAndStatsAndSpawnsOnlyAfterAChange()
    {
        using (TestWorld w = Lobby())
        {
            // Board: a 2 at (0,0), a 2 at (0,1) and a 4 at (1,0), with score 0.
            Saved(w, 0, 2, 0, 0, 2, 0, 1, 4, 1, 0);
            w.Run("tap MainSceneScript.Button_Classic");
            string board = Board();
            // Left can change nothing here: the 2s already sit at x 0, and the 4 at (1,0) is
            // blocked by the 2 beside it, which it cannot merge with. The unchanged string shows
            // that no block spawned.
            w.Run("swipe left");
            Assert.Equal(board, Board());

            // Down merges the 2 at (0,1) into the 2 at (0,0). That leaves 4 at (0,0), the old 4 at
            // (1,0) and one spawn, 3 blocks in all. The merge scores its value 4, which becomes
            // the best score and counts once as a 4 made.
            w.Run("swipe down");
            Assert.Equal(4, At(0, 0).m_BlockNum);
            Assert.Equal(4, At(1, 0).m_BlockNum);
            Assert.Equal(3, Numbers().Count);
            Assert.Equal(4, Dm.m_Score);
            Assert.Equal(4, PlayerPrefs.GetInt("HighScore", 0));
            Assert.Equal(1, PlayerPrefs.GetInt("GetNum_Cell_4", 0));
        }
    }

    [Fact]
    public void J6_FullBoardOffersAContinueTheStoreWithoutCoinsAndGivingUpTheResult()
    {
        using (TestWorld w = Classic(4))
        {
            w.Run("tap Test_Script.SetBlock 2048");
            PlayToGameOver(w);
            // The failure text is the localized CHANCE_02 string.
            Assert.Equal(LeanLocalization.GetTranslationText("CHANCE_02"), TestWorld.Find<ChancePopup>().failText.text);

            List<int> numbers = Numbers();
            // The paid continue opens the coin store when coins run short. Comparing sorted
            // numbers shows that no block was removed.
            w.Run("click btnContinue");
            Assert.Equal(MENU_STATE.STORE, Dm.state);
            Assert.True(Dm.m_StorePopup.activeSelf);
            Assert.Equal(numbers, Numbers());

            w.Run("tap Button_Manager.PopupClose StorePopup");
            int score = Dm.m_Score;
            // Giving up and waiting 5 brings the result window. The score ends above its value
            // before giving up and is saved as the best.
            w.Run("click btnGiveUp");
            w.Run("wait 5");
            Assert.True(Dm.m_Result_Window.activeSelf);
            Assert.True(Dm.m_Score > score);
            Assert.Equal(Dm.m_Score, PlayerPrefs.GetInt("HighScore", 0));
        }
    }

    [Fact]
    public void J7_MainMenuSavesClassicResumesRetryStartsAfresh()
    {
        using (TestWorld w = Classic())
        {
            w.Run("swipe left");
            w.Run("swipe up");
            string board = Board();
            int score = Dm.m_Score;
            // The main menu returns to StageSelect mode and keeps the game, so Classic resumes the
            // same board and score.
            w.Run("tap Button_Manager.Button_MainMenu");
            Assert.Equal(GameMode.StageSelect, MainSceneScript.mode);

            w.Run("tap MainSceneScript.Button_Classic");
            Assert.Equal(board, Board());
            Assert.Equal(score, Dm.m_Score);

            // Retry discards that game and starts over with two blocks and score 0.
            w.Run("tap Button_Manager.Button_Retry");
            Assert.Equal(2, Numbers().Count);
            Assert.Equal(0, Dm.m_Score);
        }
    }

    [Fact]
    public void J8_Making4096OpensTheEndingAndItsCloseTheResult()
    {
        using (TestWorld w = Lobby())
        {
            // Two 2048s side by side in row y 0 with score 5000; swiping left merges them into
            // 4096 at (0,0).
            Saved(w, 5000, 2048, 0, 0, 2048, 1, 0);
            w.Run("tap MainSceneScript.Button_Classic");
            w.Run("swipe left");
            Assert.Equal(4096, At(0, 0).m_BlockNum);
            // The ending popup comes first. The result window only shows once it is closed and 4
            // seconds pass.
            Assert.True(Dm.m_EndingPopUp.activeSelf);
            Assert.False(Dm.m_Result_Window.activeSelf);

            w.Run("tap EndingPopup.Close");
            w.Run("wait 4");
            Assert.True(Dm.m_Result_Window.activeSelf);
        }
    }

    [Fact]
    public void J9_StemsPlayingAreTheBoardsNumbersInTheAlbumHeard()
    {
        using (TestWorld w = Classic())
        {
            Sound_Manager sound = Dm.m_Sound_Manager;
            foreach (string dir in new[] { "left", "up", "right", "down", "left", "up" })
            {
                w.Run("swipe " + dir);
                // Stem i stands for the number 2 << i, so i 0 is 2 and i 11 is 4096. A stem counts
                // only while it plays at a volume above 0. Distinct keeps the ascending order,
                // which matches the index order.
                List<int> stems = Enumerable.Range(0, 12).Where(i => sound.m_AudioList[i].isPlaying && sound.m_AudioList[i].volume > 0f)
                    .Select(i => 2 << i).ToList();
                Assert.Equal(Numbers().Distinct(), stems);
            }
            // Clip names start with the album, and SET_A is the album in use at first.
            Assert.Equal("SET_A_2", sound.m_AudioList[0].clip.name);

            w.Run("tap Button_Manager.Button_BeatSelect");
            w.Run("wait 1");
            // Forward switches the stems to SET_B at once and keeps them playing.
            w.Run("tap BeatSelectPopup.Select_Forward");
            Assert.Equal("SET_B_2", sound.m_AudioList[0].clip.name);
            Assert.True(sound.m_AudioList[0].isPlaying);
        }
    }

    // Each block merges once per swipe, the merged value scores, a super cell twice; one spawn.
    [Fact]
    public void BlocksMergeOncePerSwipeAndASuperCellScoresTwice()
    {
        using (TestWorld w = Lobby())
        {
            // A player who has made 150 eights: 8 is a super cell now.
            PlayerPrefs.SetInt("GetNum_Cell_8", 150);
            // Row y 0 holds four 2s at x 0 to 3. Row y 1 holds 4, 4, 8 at x 0 to 2.
            Saved(w, 0, 2, 0, 0, 2, 1, 0, 2, 2, 0, 2, 3, 0, 4, 0, 1, 4, 1, 1, 8, 2, 1);
            w.Run("tap MainSceneScript.Button_Classic");
            w.Run("swipe left");
            // Left pairs the 2s into two 4s, not one 8, and the 4s into an 8 at (0,1). The old 8
            // slides to (1,1).
            Assert.Equal(new[] { 4, 4, 8, 8 }, new[] { At(0, 0), At(1, 0), At(0, 1), At(1, 1) }.Select(p => p.m_BlockNum));
            Assert.True(At(0, 1).isSuperCell);
            // The two new 4s score 4 + 4, and the new 8 scores 8 twice as a super cell: 24 in all.
            Assert.Equal(4 + 4 + 8 * 2, Dm.m_Score);
            // The four blocks left after the merges plus exactly one spawn.
            Assert.Equal(5, Numbers().Count);
        }
    }

    // Tries 0, 1, 2 remove the 3, 4, 5 smallest blocks; odd tries play a rewarded video, even
    // ones cost GOLD_CONTINUE.
    [Fact]
    public void ContinuesRemoveTheSmallestBlocksAndAlternateCoinsAndVideo()
    {
        using (TestWorld w = Classic(4))
        {
            // Button_Gold grants coins so that the paid tries can be paid.
            w.Run("tap Button_Manager.Button_Gold");
            w.Run("tap Test_Script.SetBlock 2048");
            for (int tryCount = 0; tryCount < 3; tryCount++)
            {
                PlayToGameOver(w);
                List<int> numbers = Numbers();
                int coins = Dm.m_Coin;
                int videos = Ads_Manager.Instance().m_RewardVideoCount;
                bool odd = tryCount % 2 == 1;

                w.Run("click btnContinue");
                // Numbers is sorted, so Skip drops the 3, then 4, then 5 smallest blocks. Exact
                // equality also shows that a continue spawns nothing.
                Assert.Equal(numbers.Skip(3 + tryCount), Numbers());
                // Try 1 is odd: coins stay the same and one more rewarded video is counted. Tries
                // 0 and 2 cost GOLD_CONTINUE.
                Assert.Equal(odd ? coins : coins - Dm.gameSettingDict["GOLD_CONTINUE"], Dm.m_Coin);
                Assert.Equal(odd ? videos + 1 : videos, Ads_Manager.Instance().m_RewardVideoCount);
                Assert.False(Dm.isGameOver);
                Assert.Equal(MENU_STATE.NONE, Dm.state);
            }
        }
    }

    // The save keeps the continue count; a finished game is not resumed.
    [Fact]
    public void SaveKeepsTheContinueCountAndAFinishedGameIsNotResumed()
    {
        using (TestWorld w = Classic(4))
        {
            w.Run("tap Button_Manager.Button_Gold");
            w.Run("tap Test_Script.SetBlock 2048");
            PlayToGameOver(w);
            // After one paid continue, the main menu saves the game, and the resumed game has the
            // same board and m_Continue_Count 1.
            w.Run("click btnContinue");
            string board = Board();
            w.Run("tap Button_Manager.Button_MainMenu");
            w.Run("tap MainSceneScript.Button_Classic");
            Assert.Equal(board, Board());
            Assert.Equal(1, Dm.m_Continue_Count);

            PlayToGameOver(w);
            // Once the game has ended with the result, Classic starts fresh: two blocks, score 0,
            // count 0.
            w.Run("click btnGiveUp");
            w.Run("wait 5");
            w.Run("tap Button_Manager.Button_MainMenu");
            w.Run("tap MainSceneScript.Button_Classic");
            Assert.Equal(2, Numbers().Count);
            Assert.Equal(0, Dm.m_Score);
            Assert.Equal(0, Dm.m_Continue_Count);
        }
    }
}
