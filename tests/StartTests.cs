/*
 * Checks that a fresh TestWorld opens in the lobby scene with the main music playing, and that
 * lobby commands needing a board are refused with a message while store purchases still count.
 * Each test holds its TestWorld in a using block, so Dispose resets the engine and deletes the
 * save folder before the next test.
 */
using Xunit;

// "Front" (FrontScene, UILoader) loads "New_UI" in the lobby and the main BGM plays.
public class StartTests
{
    [Fact]
    public void StartsIntoTheLobbyWithTheMainBgm()
    {
        using (new TestWorld())
        {
            Assert.Equal("New_UI", UnityEngine.Engine.ActiveScene);
            Assert.Equal(GameMode.StageSelect, MainSceneScript.mode);
            Assert.NotNull(TestWorld.Find<UILoader>());
            Assert.True(Data_Manager.Instance.m_Sound_Manager.m_MainBGM.isPlaying);
        }
    }

    // The lobby has no board and none of the game's buttons: an item bought there waits for a game.
    [Fact]
    public void TheLobbyTakesNoSwipeAndNoDebugFill()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run("tap DailyRewardPopup.GetButton");
            // Run returns the screen text, so a refused command is checked by its opening words.
            Assert.StartsWith("no board here", world.Run("swipe left"));
            Assert.StartsWith("no active object named 64", world.Run("click 64"));
            Assert.StartsWith("Test_Script is hidden", world.Run("tap Test_Script.SetBlock 64"));
            Assert.StartsWith("no active object named cell 0 0", world.Run("click cell 0 0"));
            world.Run("tap Button_Manager.Button_Gold");
            // Gold first pays for buying item 0 here; the item is kept (count 1) while
            // Item_Shuffle is refused and the board stays empty.
            world.Run("tap Data_Manager.ShowItemStorePopup 0");
            world.Run("tap ItemStorePopup.Button_Buy");
            Assert.StartsWith("no board here", world.Run("tap Button_Manager.Item_Shuffle"));
            Assert.Empty(Data_Manager.Instance.m_BlockCreate_Manager.m_Panel_List);
            Assert.Equal(1, PlayerData.instance.GetItemCount(0));
            world.Run("tap MainSceneScript.Button_Classic");
            // With a Classic board up, the same tap now spends the stored item, taking its count
            // from 1 to 0.
            world.Run("tap Button_Manager.Item_Shuffle");
            Assert.Equal(0, PlayerData.instance.GetItemCount(0));
        }
    }
}
