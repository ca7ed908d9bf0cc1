/*
 * Plays real levels through the menus, then reboots on the same save folder to check that progress
 * survives a restart. Coins, the open level, stars, turret and skill levels and the bottom-bar
 * selections must all come back. DataManager's record rules are checked too: stars keep the best
 * count, clearing a level twice opens the next level only once, and the rank record keeps the best
 * result.
 */
using System.Text.RegularExpressions;
using Xunit;

public class ProgressTests
{
	const string Map = "Canvas/MainPanel/Chapter/Selection/";
	const string Bottom = "Canvas/MainPanel/Bottom/";

	//plays the shown level as a player would: taps the first enemy shown until the win panel, then Back
	internal static void WinShownLevel()
	{
		Game.Run("click Canvas/MainPanel/Chapter/Detail/StartBtn");
		// Stops once the win panel's back button is shown, or after 300 rounds of either a 0.5 s
		// tap on an enemy or a 0.5 s wait.
		for (int i = 0; i < 300 && !Game.Show().Contains("Win/BackBtn"); i++)
		{
			// Takes the screen coordinates of the first enemy listed in the show output.
			Match m = Regex.Match(Game.Show(), "enemy \\w+ at screen (\\d+) (\\d+)");
			Game.Run(m.Success ? "tap " + m.Groups[1] + " " + m.Groups[2] + " 0.5" : "wait 0.5");
		}
		Game.Run("wait 3");
		Game.Run("click Canvas/FightPanel/Win/BackBtn");
		Game.Run("wait 1");
	}

	[Fact]
	public void CoinsLevelsStarsTurretSkillLevelsAndSelectionsAreKeptForTheNextRun()
	{
		string save = Game.Boot();
		for (int i = 0; i < 3; i++)
			WinShownLevel();
		Game.Run("click " + Bottom + "TurretsBtn");
		Game.Run("click Canvas/MainPanel/Turrets/List/T1");
		Game.Run("click Canvas/MainPanel/Turrets/UnlockBtn");
		Game.Run("drag Canvas/MainPanel/Turrets/List/T1 Canvas/MainPanel/Turrets/Slot1");
		Game.Run("click Canvas/MainPanel/Turrets/CloseBtn");
		Game.Run("click " + Bottom + "SkillsBtn");
		Game.Run("click Canvas/MainPanel/Skills/List/S1");
		Game.Run("click Canvas/MainPanel/Skills/UpgradeBtn");
		Game.Run("drag Canvas/MainPanel/Skills/List/S1 Canvas/MainPanel/Skills/Slot1");
		Game.Run("click Canvas/MainPanel/Skills/CloseBtn");
		int coins = DataManager.GetCoin();
		// Three wins add 0.8 of 200, 230 and 260 gold, which is 552. Unlocking T1 takes 900 and
		// upgrading S1 takes 1000, so a 2000-coin start leaves 652. The tolerance of 2 absorbs
		// rounding.
		Assert.Equal(DataManager.START_COIN + (200 + 230 + 260) * 0.8 - 900 - 1000, coins, 2f);

		Game.Boot(save: save);
		Assert.Equal(coins, DataManager.GetCoin());
		Assert.Contains("\"" + StringHelper.FormatMoney(coins.ToString()) + "\"", Game.Show("Canvas/MainPanel/Coin"));
		Assert.Contains("\"Level 4\"", Game.Show("Canvas/MainPanel/Chapter/Detail/Level"));
		Assert.Contains("[Turret1_1]", Game.Show(Bottom + "Turret1"));
		Assert.Contains("[Skill1]", Game.Show(Bottom + "Skill1"));
		Assert.Equal(1, DataManager.GetTurretLevel(1));
		Assert.Equal(1, DataManager.GetSkillLevel(1));
		Game.Run("click Canvas/MainPanel/Chapter/Detail/LevelsBtn");
		// Level 3 was won with two stars. Level 4 is open and level 5 is still locked.
		Assert.Contains("Star2", Game.Show(Map + "Icon2"));
		Assert.DoesNotContain("Star3", Game.Show(Map + "Icon2"));
		Assert.DoesNotContain("locked", Game.Show(Map + "Icon3"));
		Assert.Contains("locked", Game.Show(Map + "Icon4"));
	}

	[Fact]
	public void BestStarsAndBestRankRecordAreKept()
	{
		Game.Boot();
		DataManager.UpdateLevelStar(1, 2);
		// A worse result never lowers the stored stars.
		DataManager.UpdateLevelStar(1, 1);
		Assert.Equal(2, DataManager.GetLevelStar(1));
		DataManager.LevelClear(1);
		DataManager.LevelClear(1);
		// Level 1 cleared twice opens only level 2.
		Assert.Equal(2, DataManager.GetCurrentLevel());

		//the higher level, then more stars, then less time
		DataManager.UpdateRank(3, 1, 90f);
		DataManager.UpdateRank(2, 3, 10f);
		Assert.Equal(3, DataManager.GetCurrentRankLevel());
		// At the same level, 2 stars beat 1 star even with more time, and the record's time
		// becomes 120 s, stored as milliseconds.
		DataManager.UpdateRank(3, 2, 120f);
		// Fewer stars lose even with less time.
		DataManager.UpdateRank(3, 1, 5f);
		Assert.Equal(2, DataManager.GetCurrentRankLevelStar());
		Assert.Equal(120000, DataManager.GetCurrentRankLevelCost());
		DataManager.UpdateRank(3, 2, 130f);
		Assert.Equal(120000, DataManager.GetCurrentRankLevelCost());
		// At equal level and stars, only a shorter time replaces the record: 130 s does not, 60.5
		// s does, becoming 60500.
		DataManager.UpdateRank(3, 2, 60.5f);
		Assert.Equal(60500, DataManager.GetCurrentRankLevelCost());
	}
}
