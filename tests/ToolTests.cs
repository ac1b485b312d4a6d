using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The simulate command, the debug filler, sound effects and the album list control.
public class ToolTests
{
    // Simulate plays each shipped stage to a clear or a game over, printing every grid.
    [Fact]
    public void SimulateEndsEachShippedStageInAClearOrAGameOver()
    {
        using (TestWorld world = new TestWorld())
        {
            for (int stage = 1; stage <= 6; stage++)
            {
                string[] lines = world.Run("simulate " + stage + ".json").Trim().Split('\n');
                Match end = Regex.Match(lines.Last(), @"^(clear|over): score \d+, stars [0-3], moves (\d+)/\d+$");
                Assert.True(end.Success, lines.Last());
                Assert.Equal(int.Parse(end.Groups[2].Value) + 1, lines.Count(l => l.StartsWith("MoveLimit :")));
            }
        }
    }

    // The debug button named 64 fills the first cells with 2, 4, 8, 16, 32 and 64.
    [Fact]
    public void DebugButton64FillsTheBoardWith2To64()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run("tap MainSceneScript.Button_Classic");
            world.Run("click 64");
            BlockCreate_Manager blocks = TestWorld.Find<BlockCreate_Manager>();
            Assert.Equal(new[] { 2, 4, 8, 16, 32, 64 }, blocks.m_Panel_List.Select(p => p.m_BlockNum));
            Assert.Equal(new[] { 2, 4, 8, 16, 32, 64 }, new[] { blocks.m_Panel_Array[0, 0], blocks.m_Panel_Array[0, 1],
                blocks.m_Panel_Array[0, 2], blocks.m_Panel_Array[0, 3], blocks.m_Panel_Array[1, 0], blocks.m_Panel_Array[1, 1] }.Select(p => p.m_BlockNum));
        }
    }

    // Play_SFX follows the SFX toggle, SFXPlayer plays a frame after it is enabled once a game
    // was played, QueueSFX plays through a new source of its own on Master/SFX, removed once done.
    [Fact]
    public void SoundEffectsPlayWhereAndWhenAsked()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run("tap DailyRewardPopup.GetButton");
            Assert.DoesNotContain("sounds:", world.Run("tap Button_Manager.Button_SFX"));
            Assert.Contains("sounds: BUTTON_SOUND", world.Run("tap Button_Manager.Button_SFX"));

            Assert.DoesNotContain("COIN_SOUND", EnableSfxPlayer(world));
            world.Run("tap MainSceneScript.Button_Classic");
            Assert.Contains("sounds: COIN_SOUND", EnableSfxPlayer(world));

            SFXManager manager = TestWorld.Find<SFXManager>();
            world.Run("tap SFXManager.QueueSFX COIN_SOUND true");
            AudioSource source = Assert.Single(manager.GetComponents<AudioSource>());
            Assert.True(source.isPlaying);
            Assert.Equal("COIN_SOUND", source.clip.name);
            Assert.Equal("Master/SFX", source.outputAudioMixerGroup.name);
            world.Run("wait 5");
            Assert.Empty(manager.GetComponents<AudioSource>());
        }
    }

    // An object carrying an SFXPlayer (as a prefab would) is enabled; the screens a frame apart.
    static string EnableSfxPlayer(TestWorld world)
    {
        GameObject go = new GameObject("Sfx");
        go.SetActive(false);
        go.AddComponent<SFXPlayer>().sfxData = new SFXPlayData { sfx = SFX.COIN_SOUND };
        go.SetActive(true);
        string now = world.Run("show");
        Assert.DoesNotContain("COIN_SOUND", now);
        Engine.RunFrames(1);
        return world.Run("show");
    }

    // The album list's caller (the host, beat select open) hears the current album on
    // ScrollReset and the new one after JumpToIndex's tween; one cell per album shows its title,
    // and after new titles and covers and another reset, the same five cells show those covers.
    [Fact]
    public void AlbumListReportsTheCurrentAlbumThenTheOneJumpedTo()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run("tap DailyRewardPopup.GetButton");
            world.Run("tap Button_Manager.Button_BeatSelect");
            Assert.Contains("album list: 0", world.Run("tap BeatSelectScrollManager.ScrollReset"));
            Assert.Equal(new[] { "MUSIC_03", "MUSIC_04", "MUSIC_05", "MUSIC_06", "MUSIC_07" }.Select(Lean.Localization.LeanLocalization.GetTranslationText),
                TestWorld.Find<BeatSelectScrollManager>().scroller.GetComponentsInChildren<BoxMusicCellView>().Select(c => c.albumTitle.text));

            world.Run("tap BeatSelectScrollManager.JumpToIndex 3");
            Assert.Contains("album list: 3", world.Run("wait 1"));

            BeatSelectScrollManager list = TestWorld.Find<BeatSelectScrollManager>();
            Sprite[] covers = Enumerable.Range(1, 5).Select(i => new Sprite { name = "Cover" + i }).ToArray();
            list.SetData(new[] { "A", "B", "C", "D", "E" }, covers);
            world.Run("tap BeatSelectScrollManager.ScrollReset");
            Assert.Equal(covers, list.scroller.GetComponentsInChildren<BoxMusicCellView>(true).Select(c => c.album.sprite));
        }
    }
}
