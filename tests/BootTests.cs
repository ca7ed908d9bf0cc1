using Xunit;

public class BootTests
{
	[Fact]
	public void ReturningPlayerBootsToTheLevelMapWithMainMusic()
	{
		Game.Boot();
		string screen = Game.Show();
		Assert.Contains("Canvas/MainPanel", screen);
		Assert.False(DataManager.GetFirstPlay());
		Assert.True(BgmManager.Instance.Main.isPlaying);
	}
}
