/*
 * Checks the chapter map and level detail panel on a save with a chosen open level, seeded through
 * DataManager and reloaded with a second Boot. The map is paged so that icons 0 to 14 hold levels
 * 1 to 15 and the next page starts at 16. Locked icons do not open, star icons follow the stored
 * stars, and the detail shows the level's boss and its physical, magic and real enemy shares. Coin
 * rewards of cleared levels are checked as well.
 */
using Xunit;

public class LevelMapTests
{
	const string Map = "Canvas/MainPanel/Chapter/Selection";
	const string Detail = "Canvas/MainPanel/Chapter/Detail";

	//a returning player with levels 1..open-1 won (level 1 three stars, 2 two, 16 one)
	static void BootWithOpenLevel(int open)
	{
		// The first Boot makes a fresh save folder that the second Boot reuses, so the seeded
		// progress is read back as a returning player. Because PlayerPrefs.json now exists, Boot
		// does not click through the tutorial again.
		string save = Game.Boot();
		for (int i = 1; i < open; i++)
			DataManager.LevelClear(i);
		DataManager.UpdateLevelStar(1, 3);
		DataManager.UpdateLevelStar(2, 2);
		DataManager.UpdateLevelStar(16, 1);
		Game.Boot(save: save);
	}

	[Fact]
	public void MapPagesShowLocksAndStarsAndTheDetailShowsTheBossAndEnemyShares()
	{
		BootWithOpenLevel(20);
		Assert.Contains("\"Level 20\"", Game.Show(Detail + "/Level"));
		Game.Run("click " + Detail + "/LevelsBtn");
		Assert.Contains("Star1", Game.Show(Map + "/Icon0"));
		Assert.Contains("\"16\"", Game.Show(Map + "/Icon0"));
		// With 20 open, the map opens on its second page: level 16 on Icon0, the open level 20 on
		// Icon4, and no page further right.
		Assert.Contains("\"20\"", Game.Show(Map + "/Icon4"));
		Assert.Contains("[button, not interactable]", Game.Show(Map + "/RightBtn"));
		//the locked level 21: nothing opens
		Assert.Contains("locked", Game.Show(Map + "/Icon5"));
		Game.Run("click " + Map + "/Icon5");
		// Clicking the locked icon leaves the map showing, with Icon5 still listed.
		Assert.Contains("Icon5", Game.Show(Map));

		Game.Run("click " + Map + "/LeftBtn");
		string page = Game.Show(Map);
		// The first page carries the seeded stars: level 1 has three and level 2 has two, but not
		// a third.
		Assert.Contains(Map + "/Icon0/Star3", page);
		Assert.Contains(Map + "/Icon1/Star2", page);
		Assert.DoesNotContain(Map + "/Icon1/Star3", page);
		Assert.Contains(Map + "/Icon14/Level  \"15\"", page);
		Assert.Contains(Map + "/RightBtn  [button]", page);

		//level 5: waves 2-3 | 1-2 2-2 6-1, boss 6 (physical)
		Game.Run("click " + Map + "/Icon4");
		string detail = Game.Show(Detail);
		Assert.Contains("\"Level 5\"", detail);
		Assert.Contains("PhysicBoss", detail);
		Assert.DoesNotContain("MagicBoss", detail);
		// Each share is shown as a slider value with two decimals.
		Assert.Contains("Physic  [slider 0.38]", detail);
		Assert.Contains("Magic  [slider 0.63]", detail);
		Assert.Contains("Real  [slider 0.00]", detail);
		// Only one boss icon is placed under Boss.
		Assert.Equal(1, Commands.Find(Detail + "/Boss").transform.childCount);

		Game.Run("click " + Detail + "/HelpBtn");
		Assert.Contains("Red turrets beat", Game.Show("Canvas/Help"));
		Game.Run("click Canvas/Help/Content/CloseBtn");
		Assert.DoesNotContain("Content", Game.Show("Canvas/Help"));
	}

	[Fact]
	public void MapOpensOnThePageHoldingTheOpenLevel()
	{
		//15 is the last icon of the first page (ChapterSelect.SwitchPageByLevel)
		BootWithOpenLevel(15);
		Game.Run("click " + Detail + "/LevelsBtn");
		Assert.Contains(Map + "/Icon14/Level  \"15\"", Game.Show(Map));
	}

	[Fact]
	public void LevelsMoreThanOneBelowTheOpenOnePayLessDownToAFifth()
	{
		BootWithOpenLevel(10);
		//gold * 0.8 shared by the enemies that are not bosses, gold * 0.2 by the bosses
		Assert.Equal(39, Level.GetLevelById(9).EnemyCoin);
		Assert.Equal(37, Level.GetLevelById(8).EnemyCoin);
		Assert.Equal(5, Level.GetLevelById(1).EnemyCoin);
		Assert.Equal(13, Level.GetLevelById(5).BossCoin);
		Assert.Equal(94, Level.GetLevelById(10).BossCoin);
	}
}
