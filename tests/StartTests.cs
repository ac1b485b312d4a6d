using Xunit;

// J1: "Front" (FrontScene, UILoader) loads "New_UI" in the lobby and the main BGM plays.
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
}
