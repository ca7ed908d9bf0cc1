using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// What the player does in a fight, typed as commands: start the level shown, tap the enemies `show` lists
public static class Play
{
	/// <summary>
	/// Callers pass a shorter wait to catch the Wave, Ready and Fight labels before they go.
	/// </summary>
	public static void Start(float wait = 8f)
	{
		Game.Run("click Canvas/MainPanel/Chapter/Detail/StartBtn");
		Game.Run("wait " + wait);
	}

	// screen point "X Y" of the first enemy `show` lists, null when none is
	public static string EnemyAt()
	{
		// Multiline lets ^ match at the start of each line of `show`. The group keeps minus signs
		// for points off screen.
		Match m = Regex.Match(Game.Show(), @"^enemy .* at screen (-?\d+ -?\d+)", RegexOptions.Multiline);
		return m.Success ? m.Groups[1].Value : null;
	}

	public static bool TapEnemy(string hold = "1")
	{
		string at = EnemyAt();
		if (at != null)
			Game.Run("tap " + at + " " + hold);
		// This returns false when no enemy is listed, so Clear waits instead of tapping.
		return at != null;
	}

	// shoots every enemy that comes until the level is won or lost
	public static void Clear()
	{
		// The 300 cap ends the loop on a level that never finishes instead of hanging.
		for (int i = 0; i < 300 && GameManager.IsGameStarted(); i++)
		{
			if (!TapEnemy())
				Game.Run("wait 1");
		}
	}

	public static string Enemies()
	{
		// Only the enemy lines are kept, so the pause test can compare positions alone.
		return string.Join("\n", Game.Show().Split('\n').Where(l => l.StartsWith("enemy")));
	}
}

public class FightTests
{
	const string Fight = "Canvas/FightPanel";

	[Fact]
	public void LevelOneWonByShootingGivesStarsCoinsRankAndOpensLevelTwo()
	{
		Game.Boot();
		Play.Start(2f);
		Assert.Contains("Wave 1", Game.Show(Fight + "/Wave"));
		Game.Run("wait 1");
		Assert.Contains("Ready", Game.Show(Fight + "/Ready"));
		Game.Run("wait 1");
		Assert.Contains("Fight!", Game.Show(Fight + "/Fight"));
		Game.Run("wait 1");
		Play.Clear();
		Game.Run("wait 5");
		string win = Game.Show(Fight + "/Win");
		Assert.Contains("Win/Star3", win);
		Assert.Contains("three stars", win);
		// The win must add 7 * 23 = 161 coins to the save.
		Assert.Equal(DataManager.START_COIN + 7 * 23, DataManager.GetCoin());
		Assert.Equal(2, DataManager.GetCurrentLevel());
		Assert.Equal(3, DataManager.GetLevelStar(1));
		Assert.Equal(1, DataManager.GetCurrentRankLevel());
		Game.Run("click " + Fight + "/Win/NextBtn");
		Game.Run("wait 1");
		// `show` prints the path, two spaces, then the quoted text.
		Assert.Equal(Fight + "/Level  \"2\"", Game.Show(Fight + "/Level"));
	}

	[Fact]
	public void BossLevelEnragesThenLosingOffersTheDiscountAndTheBossLaughs()
	{
		string save = Game.Boot();
		// Clearing 4 and booting the same save again opens level 5.
		DataManager.LevelClear(4);
		Game.Boot(save: save);
		Play.Start(3.5f);
		EnemyVital boss = Object.FindObjectsOfType<EnemyVital>().Single(v => v.IsBoss && v.gameObject.activeInHierarchy);
		Assert.True(boss.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Enraged"));
		string seen = "";
		// The outputs are collected every second because labels like "Last Wave" show only for a
		// while. The loop stops once the buy offer appears.
		for (int i = 0; i < 120 && !seen.Contains("Tb/BuyBtn"); i++)
			seen += Game.Run("wait 1") + Game.Show();
		Assert.Contains("Last Wave", seen);
		Assert.Contains("Under attack!", seen);
		Assert.Contains("BossIcon  \"BOSS\"", seen);
		Assert.Contains("PlayerHp  [slider 0.00]", seen);
		// Closing the offer declines it, and the lose panel follows.
		Game.Run("click " + Fight + "/Tb/CloseBtn");
		Game.Run("wait 3.5");
		Assert.Contains("Lose/BackBtn", Game.Show(Fight + "/Lose"));
		Assert.True(Commands.Find(Fight + "/Lose/Boss").GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Laughing"));
		Game.Run("click " + Fight + "/Lose/BackBtn");
		Game.Run("wait 1");
		Assert.Contains("Level 5", Game.Show("Canvas/MainPanel"));
	}

	[Fact]
	public void StarsFollowTheBaseHpLeftAndHpAtZeroLosesWithTheDiscountOfferUntilBought()
	{
		Game.Boot();
		Play.Start();
		// CalculateStar is private, so a rename makes stars null here and the test fails.
		MethodInfo stars = typeof(GameManager).GetMethod("CalculateStar", BindingFlags.NonPublic | BindingFlags.Instance);
		// The hits add up to 33, 34, 66 and 67, which give 3, 2, 2 and 1 stars. The next 33 brings
		// the total to 100 and ends play.
		int[] hits = { 33, 1, 32, 1 }, expected = { 3, 2, 2, 1 };
		for (int i = 0; i < hits.Length; i++)
		{
			GameManager.OnHit(hits[i]);
			Assert.Equal(expected[i], stars.Invoke(GameManager.Instance, null));
		}
		Assert.True(GameManager.IsGamePlaying());
		GameManager.OnHit(33);
		Assert.False(GameManager.IsGamePlaying());
		Game.Run("wait 3");
		Assert.Contains("Tb/BuyBtn", Game.Show(Fight + "/Tb"));

		Game.Run("click " + Fight + "/Tb/BuyBtn");	//unpaid, and on to the lose panel as Close goes
		Game.Run("click Dialog/Alert/Container/OkBtn");
		Game.Run("wait 4");
		Assert.Contains("Lose/ReplayBtn", Game.Show(Fight + "/Lose"));
		// The discount item is bought directly. After this, a loss goes straight to the lose panel
		// without the offer.
		Unibiller.CompletePurchaseForTest(Unibiller.AllPurchasableItems.First(i => i.Id == DataManager.DISCOUNT_ITEM));
		Game.Run("click Dialog/Alert/Container/OkBtn");
		Game.Run("click " + Fight + "/Lose/ReplayBtn");
		Game.Run("wait 8");
		GameManager.OnHit(101);
		Game.Run("wait 3");
		Assert.DoesNotContain("Tb/BuyBtn", Game.Show(Fight));
		Assert.Contains("Lose/ReplayBtn", Game.Show(Fight));
	}

	[Fact]
	public void PauseContinueEscapeReplayHomeAndQuitConfirm()
	{
		Game.Boot();
		Play.Start();
		Game.Run("click " + Fight + "/PauseBtn");
		string before = Play.Enemies();
		Assert.NotEmpty(before);
		Game.Run("wait 2");
		// While paused, the enemy lines must not change over two seconds.
		Assert.Equal(before, Play.Enemies());
		Assert.Contains("Pause/ContinueBtn", Game.Show());
		Game.Run("click " + Fight + "/Pause/ContinueBtn");
		Game.Run("wait 1");
		Assert.NotEqual(before, Play.Enemies());
		Game.Run("key escape");
		Assert.True(GameManager.IsGamePause());
		Game.Run("key escape");
		Assert.True(GameManager.IsGamePlaying());
		Game.Run("click " + Fight + "/PauseBtn");
		Game.Run("click " + Fight + "/Pause/ReplayBtn");
		// Replay clears the enemies at once, before any wait.
		Assert.Empty(GameManager.GetAllSpawnedEnemies());
		Game.Run("wait 6");
		Assert.True(GameManager.IsGamePlaying());
		Game.Run("click " + Fight + "/PauseBtn");
		Game.Run("click " + Fight + "/Pause/HomeBtn");
		Game.Run("wait 1");
		Assert.Contains("Detail/StartBtn", Game.Show());
		Game.Run("key escape");
		Game.Run("click Dialog/Confirm/Container/OkBtn");
		Assert.True(Application.QuitRequested);
	}
}
