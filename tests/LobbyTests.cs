/*
 * Runs the lobby and its screens through TestWorld's scripted commands, and checks what they save
 * across restarts. Relaunch waits for Loom's workers, then starts the game again in the same data
 * folder and returns its first screen. A new day is made by writing an earlier saved date with
 * DaysAgo before that restart, or before a scene change. Classic enters the mode and plays rounds
 * of four swipes, so progress toward stats, missions and collections builds up. The journey tests
 * come first, then the rules for daily rewards, sound settings, stats, missions, collections and
 * albums.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

// The lobby and the other screens: daily reward, settings, stats, daily missions,
// music collection, album select, cloud and platform buttons; then the rules they rest on.
// A day passing is the game's own saved date moved back a day before the next launch.
public class LobbyTests
{
    static Data_Manager Dm
    {
        get { return Data_Manager.Instance; }
    }

    // The game started again in the same save folder, as a player opens it again.
    static string Relaunch(TestWorld world)
    {
        // Work still running on Loom's workers finishes before the same folder is loaded again.
        // Seed 1 is used for the new run.
        Loom.WaitForWorkers();
        return World.Start(world.DataPath, 1);
    }

    static long DaysAgo(int days)
    {
        // Local midnight minus the given days in ToBinary form, as written to lastDailyRewardDate
        // and to Mission_Date.
        return DateTime.Today.AddDays(-days).ToBinary();
    }

    // The album the beat stems play (their clips are named after it, e.g. SET_A_2).
    static string StemAlbum()
    {
        // The first five characters of the name, so "SET_A_2" gives "SET_A".
        return Dm.m_Sound_Manager.m_AudioList[0].clip.name.Substring(0, 5);
    }

    static string Classic(TestWorld world, int rounds)
    {
        world.Run("tap DailyRewardPopup.GetButton");
        string screen = world.Run("tap MainSceneScript.Button_Classic");
        // Each round is four swipes. Zero rounds returns Classic's opening screen.
        for (int i = 0; i < rounds; i++)
        {
            foreach (string d in new[] { "down", "left", "down", "right" })
            {
                screen = world.Swipe(d);
            }
        }
        return screen;
    }

    [Fact]
    public void J2_DailyRewardOpensOnTheFirstDayPaysAndNotTwiceTheSameDay()
    {
        using (TestWorld world = new TestWorld())
        {
            // The first screen shows the reward window with day 1 as today paying 100, and day 2
            // paying 200.
            Assert.Contains("window DailyRewardPopup: \"Today\" \"100\" \"Day 2\" \"200\"", world.FirstScreen);
            Assert.Equal(MENU_STATE.DAILY_REWARD, Dm.state);
            // Taps while the window's open animation still plays claim nothing.
            Animator open = TestWorld.Find<DailyRewardPopup>().GetComponent<Animator>();
            open.Play("Open");
            world.Run("tap DailyRewardPopup.GetButton");
            world.Run("tap DailyRewardPopup.GetButton");
            Assert.Equal(0, Dm.m_Coin);
            open.Play("End");
            world.Run("tap DailyRewardPopup.GetButton");
            Assert.Equal(100, Dm.m_Coin);
            // dailyRewardTime counts the claims made in the cycle, now 1.
            Assert.Equal(1, PlayerData.instance.dailyRewardTime);
            // A tap on the hidden window is refused, so coins and count stay the same.
            Assert.StartsWith("DailyRewardPopup is hidden", world.Run("tap DailyRewardPopup.GetButton"));
            Assert.Equal(100, Dm.m_Coin);
            Assert.Equal(1, PlayerData.instance.dailyRewardTime);

            // A restart on the same day shows no reward window and keeps the 100 coins.
            Assert.DoesNotContain("DailyRewardPopup", Relaunch(world));
            Assert.Equal(MENU_STATE.NONE, Dm.state);
            Assert.Equal(100, Dm.m_Coin);
        }
    }

    [Fact]
    public void J3_SettingsToggleTheSoundsLanguageOnlyFromTheMenuAndNightMode()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run("tap DailyRewardPopup.GetButton");
            // The language button does nothing in the lobby; it only works from the settings
            // popup.
            Assert.DoesNotContain("LanguagePopup", world.Run("tap Button_Manager.Button_Language"));
            world.Run("tap Button_Manager.PopupOpen setting_popup");
            Assert.Contains("window LanguagePopup", world.Run("tap Button_Manager.Button_Language"));

            // "music: -" means nothing is playing.
            Assert.Contains("music: -", world.Run("tap Button_Manager.Button_BGM"));
            Assert.Equal(0f, Dm.AudioBGM.volume);
            world.Run("tap Button_Manager.Button_SFX");
            Assert.Equal(0f, Dm.Audio.volume);
            // With sounds off, the notification toggle plays no click.
            Assert.DoesNotContain("sounds:", world.Run("tap Button_Manager.Button_Notification"));
            // Each key reads 1 if it is missing, so a sum of 0 means all three were saved as 0.
            Assert.Equal(0, PlayerPrefs.GetInt("BGM_STATE", 1) + PlayerPrefs.GetInt("SFX_STATE", 1) + PlayerPrefs.GetInt("NOTIFICATION_STATE", 1));

            world.Run("tap Button_Manager.SetNightMode true");
            Assert.Equal((Color)new Color32(70, 77, 94, 255), Dm.m_Button_Manager.m_BG1.color);
            Assert.Equal((Color)new Color32(54, 51, 61, 255), Dm.m_Button_Manager.m_BG2.color);
        }
    }

    [Fact]
    public void J19_StatsShowEachNumbersShareAndACharactersDescription()
    {
        using (TestWorld world = new TestWorld())
        {
            Classic(world, 2);
            world.Run("tap Button_Manager.Button_Stats");
            StatsPopup stats = TestWorld.Find<StatsPopup>();
            int shown = 0;
            for (int i = 0; i < 12; i++)
            {
                // i 0 to 11 stands for 2 to 4096. A number never made is hidden. Otherwise, made 3
                // against a table value of 10, for example, gives (int)30.0, shown as "30%".
                int made = PlayerPrefs.GetInt("GetNum_Cell_" + (2 << i), 0);
                Assert.Equal(made > 0, stats.CellObjects[i].gameObject.activeSelf);
                if (made > 0)
                {
                    shown++;
                    Assert.Equal((int)((float)made / Dm.gamedata.hiddenCellTable[i] * 100f) + "%", stats.CellCountTexts[i].text);
                }
            }
            Assert.True(shown > 0);

            // Clicking character 4 opens its description window.
            Assert.Contains("window DescriptionWindow: \"4\" \"Made from two 2s.", world.Run("click Character_4"));
        }
    }

    [Fact]
    public void J20_DailyMissionsComeFromTheGameDataAndProgressWithTheGame()
    {
        using (TestWorld world = new TestWorld())
        {
            Mission_Manager missions = TestWorld.Find<Mission_Manager>();
            // The current missions match one of the game data's sets, key for key and in order.
            Assert.Contains(Dm.gamedata.missionSet, set => set.missionData.Select(m => m.languageKey)
                .SequenceEqual(missions.m_CurrentMission.Select(m => m.MissionDescription)));
            Assert.DoesNotContain("mark:", world.FirstScreen);
            List<string> sets = new List<string> { missions.m_CurrentMission[0].MissionDescription };

            string screen = Classic(world, 20);
            missions = TestWorld.Find<Mission_Manager>();
            Assert.Contains(missions.m_CurrentMission, m => m.isCleared == 1);
            Assert.Contains("mark: daily mission cleared", screen);

            // Each new day while the game runs, the next scene picks a set not used yet (of the
            // two, none is left on the third day).
            foreach (string handler in new[] { "Button_Manager.Button_MainMenu", "MainSceneScript.Button_Classic" })
            {
                // The saved date is moved back before each scene change, so each load counts as a
                // new day.
                PlayerPrefs.SetString("Mission_Date", DaysAgo(1).ToString());
                world.Run("tap " + handler);
                sets.AddRange(TestWorld.Find<Mission_Manager>().m_CurrentMission.Take(1).Select(m => m.MissionDescription));
            }
            Assert.Equal(sets.Distinct(), sets);
            // The first set plus the second day's set make 2. On the third day m_CurrentMission is
            // empty, so Take(1) adds nothing.
            Assert.Equal(2, sets.Count);
        }
    }

    [Fact]
    public void J21_ACombinationOnTheBoardIsCollectedAndTheListAndPreviewShowIt()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run("tap DailyRewardPopup.GetButton");
            world.Run("tap MainSceneScript.Button_Classic");
            // A swipe alone collects nothing.
            Assert.DoesNotContain("CollectionGetPopup", world.Run("swipe left"));
            // Clicking 64 shows the "Rising beat" get popup and stores MC_1_1 in set 1. The popup
            // is gone after 3 seconds.
            Assert.Contains("window CollectionGetPopup: \"Rising beat", world.Run("click 64"));
            Assert.True(PlayerData.instance.CheckCollectionStatus(1, "MC_1_1"));
            Assert.DoesNotContain("CollectionGetPopup", world.Run("wait 3"));

            world.Run("tap Button_Manager.Button_MainMenu");
            // The collection list counts 1 of 4 for the set.
            Assert.Contains("window CollectionPopup: \"1/4\" \"Rising beat", world.Run("tap Button_Manager.Button_Music"));
            Assert.Contains("window CollectionPreviewPopup", world.Run("click MC_1_2"));
            Assert.Contains("music: stems 2,4,8,16,32,64,128 (", world.Run("tap CollectionPreviewPopup.ButtonPreview"));
            // The preview plays stems, and closing it brings back the main BGM.
            Assert.Contains("music: main BGM", world.Run("tap CollectionPreviewPopup.Close"));
        }
    }

    [Fact]
    public void J22_AlbumsArePreviewedAsTheySnapNotBoughtAndCloseRestoresTheAlbum()
    {
        using (TestWorld world = new TestWorld())
        {
            Classic(world, 0);
            world.Run("tap Button_Manager.Button_BeatSelect");
            world.Run("wait 1");
            // Forward previews SET_B at once, before any purchase.
            Assert.Contains("(SET_B)", world.Run("tap BeatSelectPopup.Select_Forward"));
            Assert.Equal("SET_B", StemAlbum());

            // The purchase shows loading, which clears after 2 seconds, and the album stays
            // unowned.
            Assert.Contains("window LoadingScreen", world.Run("tap BeatSelectPopup.Button_Purchase"));
            Assert.DoesNotContain("LoadingScreen", world.Run("wait 2"));
            Assert.False(PlayerData.instance.CheckMusicItem("ALBUM_2"));

            // Closing restores SET_A and leaves SELECTED_BEAT at 0.
            string screen = world.Run("tap BeatSelectPopup.CloseButton");
            Assert.Contains("(SET_A)", screen);
            Assert.DoesNotContain("BeatSelectPopup", screen);
            Assert.Equal("SET_A", StemAlbum());
            Assert.Equal(0, PlayerPrefs.GetInt("SELECTED_BEAT", 0));
        }
    }

    [Fact]
    public void J23_CloudSaveAndLoadFailWithNet01AndCustomerShowsCs01()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run("tap DailyRewardPopup.GetButton");
            world.Run("tap Button_Manager.PopupOpen setting_popup");
            // Cloud save shows loading, then the connection failure, and accepting clears the
            // loading screen.
            string screen = world.Run("tap Button_Manager.Button_GoogleSave");
            Assert.Contains("window LoadingScreen", screen);
            Assert.Contains("window BasicPopup: \"Could not connect.", screen);
            Assert.DoesNotContain("LoadingScreen", world.Run("click btnAccept"));

            // Load asks for confirmation first, then fails the same way.
            Assert.Contains("window BasicPopup: \"Load your cloud save?", world.Run("tap Button_Manager.Button_GoogleLoad"));
            screen = world.Run("click btnYes");
            Assert.Contains("window LoadingScreen", screen);
            Assert.Contains("window BasicPopup: \"Could not connect.", screen);
            world.Run("click btnAccept");

            Assert.Contains("window BasicPopup: \"For help, please contact us", world.Run("tap Button_Manager.Button_Customer"));
            world.Run("click btnAccept");
            foreach (string platform in new[] { "Button_Share_main", "ShowLeaderBoard", "ShowAchieveMent" })
            {
                // The platform buttons are only checked to produce no error.
                Assert.DoesNotContain("error", world.Run("tap Button_Manager." + platform));
            }
        }
    }

    // ---- The rules these screens rest on ----

    [Fact]
    public void DailyRewardPaysDayTimesGoldWrapsAfterDaySevenAndResetsAfterAMissedDay()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run("tap DailyRewardPopup.GetButton");
            // Six claims with the last one yesterday make today day 7.
            PlayerData.instance.dailyRewardTime = 6;
            PlayerData.instance.lastDailyRewardDate = DaysAgo(1);
            PlayerData.instance.Save();
            Assert.Contains("window DailyRewardPopup", Relaunch(world));
            Assert.Equal("Today", TestWorld.Find<DailyRewardPopup>().dailyItems[6].title.text);
            world.Run("tap DailyRewardPopup.GetButton");
            // Day 7 pays 700 on top of the first 100, and the count wraps to 0.
            Assert.Equal(100 + 700, Dm.m_Coin);
            Assert.Equal(0, PlayerData.instance.dailyRewardTime);

            PlayerData.instance.dailyRewardTime = 3;
            // A last claim two days ago skips a day, so the cycle restarts at day 1: 800 + 100 =
            // 900, count 1.
            PlayerData.instance.lastDailyRewardDate = DaysAgo(2);
            PlayerData.instance.Save();
            Assert.Contains("window DailyRewardPopup: \"Today\" \"100\"", Relaunch(world));
            world.Run("tap DailyRewardPopup.GetButton");
            Assert.Equal(900, Dm.m_Coin);
            Assert.Equal(1, PlayerData.instance.dailyRewardTime);
        }
    }

    [Fact]
    public void SoundSettingsPersistIntoTheLobbyAndSilenceItsSounds()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run("tap DailyRewardPopup.GetButton");
            // Both sounds are turned off before the restart.
            world.Run("tap Button_Manager.Button_BGM");
            world.Run("tap Button_Manager.Button_SFX");

            Assert.Contains("music: -", Relaunch(world));
            Assert.False(Dm.isBGMOn);
            Assert.Equal(0f, Dm.Audio.volume);
            // Opening stats plays no sound while sounds are off.
            Assert.DoesNotContain("sounds:", world.Run("tap Button_Manager.Button_Stats"));
            world.Run("tap Button_Manager.PopupClose StatsPopup");
            // Turning sounds back on plays the button sound, and music on plays the main BGM.
            Assert.Contains("sounds: BUTTON_SOUND", world.Run("tap Button_Manager.Button_SFX"));
            Assert.Contains("music: main BGM", world.Run("tap Button_Manager.Button_BGM"));
        }
    }

    [Fact]
    public void StatsReadTheSavedCountsInTheLobbyCappedAt100()
    {
        using (TestWorld world = new TestWorld())
        {
            // A player who made 4096 twice, 2048 four times, ... 8 1024 times: all past their table.
            for (int i = 2; i < 12; i++)
            {
                // i 2 is 8, made 2 << 9 = 1024 times; i 11 is 4096, made 2 << 0 = 2 times.
                PlayerPrefs.SetInt("GetNum_Cell_" + (2 << i), 2 << (11 - i));
            }
            // The restart makes the game read these saved counts.
            Relaunch(world);
            world.Run("tap DailyRewardPopup.GetButton");
            Assert.Contains("window StatsPopup", world.Run("tap Button_Manager.Button_Stats"));
            StatsPopup stats = TestWorld.Find<StatsPopup>();
            // Skip(2) leaves out 2 and 4, which were not set. Every other number shows 100%, not
            // more.
            Assert.All(stats.CellCountTexts.Skip(2), t => Assert.Equal("100%", t.text));
        }
    }

    [Fact]
    public void BlockMissionsCountMergesScoreMissionsTheScoreAndTheSetIsKeptUntilTheNextDay()
    {
        using (TestWorld world = new TestWorld())
        {
            Classic(world, 20);
            Mission_Manager missions = TestWorld.Find<Mission_Manager>();
            // The score mission is the one whose MissionProgress is 0.
            MissionDataFile score = missions.m_CurrentMission.Single(m => m.MissionProgress == 0);
            // Up to 300 more swipes, stopping at the target or at game over.
            for (int i = 0; i < 300 && Dm.m_Score < score.MissionTarget && !Dm.isGameOver; i++)
            {
                world.Swipe(new[] { "down", "left", "down", "right" }[i % 4]);
            }
            Assert.True(Dm.m_Score >= score.MissionTarget);
            Assert.Equal(1, score.isCleared);
            foreach (MissionDataFile block in missions.m_CurrentMission.Where(m => m.MissionProgress > 0))
            {
                int made = PlayerPrefs.GetInt("GetNum_Cell_" + block.MissionTarget, 0);
                // For block missions, MissionTarget is the number and MissionProgress the count.
                // Made 7 against a count of 5 gives progress 5 and cleared 1.
                Assert.Equal(Math.Min(made, block.MissionProgress), block.MissionProgressing);
                Assert.Equal(made >= block.MissionProgress ? 1 : 0, block.isCleared);
            }
            // The first mission and the score mission are kept as JSON to compare after a restart
            // on the same day.
            string saved = JsonUtility.ToJson(missions.m_CurrentMission[0]) + JsonUtility.ToJson(score);

            // The same day keeps the set and its cleared mark.
            Assert.Contains("mark: daily mission cleared", Relaunch(world));
            missions = TestWorld.Find<Mission_Manager>();
            Assert.Equal(saved, JsonUtility.ToJson(missions.m_CurrentMission[0]) + JsonUtility.ToJson(missions.m_CurrentMission.Single(m => m.MissionProgress == 0)));

            // A day later there are 3 new missions with nothing cleared or counted, and today's
            // date is saved.
            PlayerPrefs.SetString("Mission_Date", DaysAgo(1).ToString());
            Assert.DoesNotContain("mark:", Relaunch(world));
            missions = TestWorld.Find<Mission_Manager>();
            Assert.Equal(3, missions.m_CurrentMission.Count);
            Assert.All(missions.m_CurrentMission, m => Assert.Equal(0, m.isCleared + m.MissionProgressing));
            Assert.Equal(DateTime.Today.ToBinary().ToString(), PlayerPrefs.GetString("Mission_Date", ""));
        }
    }

    [Fact]
    public void ACompleteSetShowsItsRewardAndThePreviewRestoresTheAlbumInUse()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run("tap DailyRewardPopup.GetButton");
            world.Run("tap MainSceneScript.Button_Classic");
            foreach (string button in MainSceneBuilder.DebugButtons)
            {
                // Clicking every debug button fills set 1's four entries.
                world.Run("click " + button);
            }
            Assert.Equal(4, PlayerData.instance.GetCollectionStatus(1).keys.Count);
            world.Run("wait 3");
            Assert.Contains("window CollectionPopup: \"4/4\" \"Rising beat", world.Run("tap Button_Manager.Button_Music"));
            CollectionItem[] items = UnityEngine.Object.FindObjectsOfType<CollectionItem>();
            // One row is ready to claim at 4/4, and one shows no reward at 0/4.
            Assert.Single(items, item => item.viewReward.activeSelf && item.txtProgress.text == "4/4");
            Assert.Single(items, item => item.viewRewardNone.activeSelf && item.txtProgress.text == "0/4");

            // The claim pays the set's reward once, and the row shows it claimed after a restart.
            int coins = Dm.m_Coin;
            world.Run("click btnReward");
            // The claim pays 300 once, and its button is gone afterwards.
            Assert.Equal(coins + 300, Dm.m_Coin);
            Assert.Contains("no active object named btnReward", world.Run("click btnReward"));
            // After a restart the coins are unchanged, and the row shows the reward as claimed.
            Relaunch(world);
            world.Run("tap Button_Manager.Button_Music");
            Assert.Equal(coins + 300, Dm.m_Coin);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<CollectionItem>(), item => item.viewRewardComplete.activeSelf && item.txtProgress.text == "4/4");

            // Stage 2's own music number is not its album: the album in use comes back.
            world.Run("tap Button_Manager.Button_MainMenu");
            // A last open level of 1 makes stage 2 playable.
            PlayerData.instance.lastOpenLevel = 1;
            world.Run("tap MainSceneScript.Button_Stage 2");
            world.Run("tap MissionStagePopup.Button_Close");
            world.Run("tap Button_Manager.Button_Music");
            world.Run("click MC_2_1");
            // The preview plays in SET_B. The second tap ends it and puts the stems back on SET_A.
            Assert.Contains("music: stems 2,4,8,32,64 (", world.Run("tap CollectionPreviewPopup.ButtonPreview"));
            Assert.Equal("SET_B", StemAlbum());
            Assert.Contains("music: stems 2,4 (SET_A)", world.Run("tap CollectionPreviewPopup.ButtonPreview"));
            Assert.Equal("SET_A", StemAlbum());
        }
    }

    [Fact]
    public void SelectingAnOwnedAlbumKeepsItForTheNextGame()
    {
        using (TestWorld world = new TestWorld())
        {
            // A player who bought the second album.
            PlayerData.instance.AddMusicItem("ALBUM_2");
            // The restart makes the run read the album just added.
            Relaunch(world);
            Classic(world, 0);
            world.Run("tap Button_Manager.Button_BeatSelect");
            world.Run("wait 1");
            world.Run("tap BeatSelectPopup.Select_Forward");
            // Select closes the popup and saves 1 as the chosen album.
            Assert.DoesNotContain("BeatSelectPopup", world.Run("tap BeatSelectPopup.Button_Select"));
            Assert.Equal(1, PlayerPrefs.GetInt("SELECTED_BEAT", 0));

            world.Run("tap Button_Manager.Button_MainMenu");
            // The next Classic game keeps playing SET_B.
            Assert.Contains("(SET_B)", world.Run("tap MainSceneScript.Button_Classic"));
            Assert.Equal("SET_B", StemAlbum());
        }
    }
}
