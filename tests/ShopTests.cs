using Xunit;

public class ShopTests
{
	const string C = "Canvas/Shop/Content/";

	[Fact]
	public void CoinPacksFailUnpaidAndTheVideoPays8000()
	{
		Game.Boot();
		Game.Run("click Canvas/MainPanel/ShopBtn");
		Assert.Contains("First recharge", Game.Show(C + "Desc"));
		Game.Run("click " + C + "Pay1Btn");	//the billing stand-in answers unpaid
		Assert.Contains("\"Purchase failed!\"", Game.Show("Dialog/Alert"));
		Assert.Equal(2000, DataManager.GetCoin());
		Game.Run("click Dialog/Alert/Container/OkBtn");
		Game.Run("click " + C + "VideoBtn");
		Game.Run("wait 2");
		Assert.Equal(10000, DataManager.GetCoin());
		Assert.Contains("\"10,000\"", Game.Show("Canvas/MainPanel/Coin"));
		Game.Run("click " + C + "CloseBtn");
		Assert.Equal("Canvas/Shop/Content is not active", Game.Show("Canvas/Shop/Content"));
		LocalSave.MarkRecharged();	//once recharged, the note is gone
		Game.Run("click Canvas/MainPanel/ShopBtn");
		Assert.Equal(C + "Desc is not active", Game.Show(C + "Desc"));
	}
}
