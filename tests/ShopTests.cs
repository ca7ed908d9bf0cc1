/*
 * Checks the shop's coin sources. A pack bought while billing answers unpaid adds nothing and
 * shows a failure alert. The video adds 8000. A completed pack purchase adds its coins, plus a
 * one-time first-recharge bonus whose note then leaves the shop.
 */
using System.Linq;
using Xunit;

public class ShopTests
{
	const string C = "Canvas/Shop/Content/";

	[Fact]
	public void CoinPacksFailUnpaidTheVideoPays8000AndTheFirstRechargeBonusComesOnce()
	{
		Game.Boot();
		Game.Run("click Canvas/MainPanel/ShopBtn");
		Assert.Contains("First recharge", Game.Show(C + "Desc"));
		Game.Run("click " + C + "Pay1Btn");	//the billing stand-in answers unpaid
		Assert.Contains("\"Purchase failed!\"", Game.Show("Dialog/Alert"));
		// The failed purchase leaves the starting coins.
		Assert.Equal(DataManager.START_COIN, DataManager.GetCoin());
		Game.Run("click Dialog/Alert/Container/OkBtn");
		Game.Run("click " + C + "VideoBtn");
		Game.Run("wait 2");
		// The video adds 8000 to the starting 2000.
		Assert.Equal(10000, DataManager.GetCoin());
		Assert.Contains("\"10,000\"", Game.Show("Canvas/MainPanel/Coin"));
		Game.Run("click " + C + "CloseBtn");
		Assert.Equal("Canvas/Shop/Content is not active", Game.Show("Canvas/Shop/Content"));
		PurchasableItem pack = Unibiller.AllPurchasableItems.First(i => i.Id == "com.pritedex.iwanttdeng.item201");
		Unibiller.CompletePurchaseForTest(pack);	//the first recharge pays its bonus, and the note is gone
		// The pack pays 200000, and the first recharge adds 100000 more.
		Assert.Equal(10000 + 200000 + 100000, DataManager.GetCoin());
		Game.Run("click Dialog/Alert/Container/OkBtn");
		Game.Run("click Canvas/MainPanel/ShopBtn");
		Assert.Equal(C + "Desc is not active", Game.Show(C + "Desc"));
		Unibiller.CompletePurchaseForTest(pack);
		// The second purchase pays no bonus: 310000 plus 200000 gives 510000.
		Assert.Equal(510000, DataManager.GetCoin());
	}
}
