/*
 * Buys skills in the skill panel, starts a fight, and uses them from the fight panel's skill
 * buttons by tap or drag. Paid measures each use's coin cost apart from kill rewards. The checks
 * cover first-use-free pricing and cost growth, bombard damage and the slow, double coin, the
 * one-wall limit, and the pause with the shop when coins run short.
 */
using Xunit;

public class SkillTests
{
	const string F = "Canvas/FightPanel/";

	//a new player (2000 coins, and `more`) buys these skills in the skill panel and drags them into slots 1, 2
	static void Equip(int more, params int[] ids)
	{
		// Equip boots a new player first, so each test starts with a fresh save.
		Game.Boot();
		DataManager.AddCoin(more);
		Game.Run("click Canvas/MainPanel/Bottom/SkillsBtn");
		for (int i = 0; i < ids.Length; i++)
		{
			Game.Run("click Canvas/MainPanel/Skills/List/S" + ids[i]);
			Game.Run("click Canvas/MainPanel/Skills/UpgradeBtn");
			// The i-th skill goes to slot i+1, leaving slot 0 for skill 0.
			Game.Run("drag Canvas/MainPanel/Skills/List/S" + ids[i] + " Canvas/MainPanel/Skills/Slot" + (i + 1));
		}
		Game.Run("click Canvas/MainPanel/Skills/CloseBtn");
	}

	//coins a command took, kills (23 each in level 1) left out
	static int Paid(string line)
	{
		// Adding back 23 per kill keeps kills during the command out of the result. Starting from
		// 500 coins with 2 kills, before is 454. If the command costs 100 and causes one kill,
		// coins become 423 with 3 kills, and 454 - 423 + 69 gives 100.
		int before = DataManager.GetCoin() - 23 * GameManager.Instance.deaded;
		Game.Run(line);
		return before - DataManager.GetCoin() + 23 * GameManager.Instance.deaded;
	}

	[Fact]
	public void TapBombardsAllDragSlowsTheEnemiesUnderItFirstUseFree()
	{
		Equip(0, 2);
		Play.Start();
		EnemyVital e = GameManager.GetAllSpawnedEnemies()[0].GetComponent<EnemyVital>();
		float hp = e.Hp;
		Assert.Equal(0, Paid("click " + F + "Skill0"));
		// The first, free bombard deals 50 plus a tenth of the enemy's max HP.
		Assert.Equal(hp - 50 - e.MaxHp * 0.1f, e.Hp, 2);
		Assert.Contains("\"100\"", Game.Show(F + "Skill0/Cost"));
		// Tapped again at once, it neither charges nor deals damage.
		Assert.Equal(0, Paid("click " + F + "Skill0"));
		Assert.Equal(hp - 50 - e.MaxHp * 0.1f, e.Hp, 2);
		Assert.Equal(0, Paid("drag " + F + "Skill1 \"" + Play.EnemyAt() + "\""));
		// The free first drag of skill 2 slows the enemy under it to 0.7 of its base speed.
		Assert.Equal(0.7f, e.Speed / e.data.Speed, 2);
		Game.Run("wait 20");
		// After 20 s the second use costs 100, and the price shown rises to 150.
		Assert.Equal(100, Paid("click " + F + "Skill0"));
		Assert.Contains("\"150\"", Game.Show(F + "Skill0/Cost"));
	}

	[Fact]
	public void OneWallAtATimeDoubleCoinDoublesKillsAndTooFewCoinsPausesForTheShop()
	{
		// Skills 5 and 1 cost 1800 and 1000, using all 2800 of the 2000 plus 800 coins.
		Equip(800, 5, 1);
		Play.Start(5);
		Assert.Equal(0, Paid("drag " + F + "Skill1 \"560 130\""));
		Assert.NotNull(GameManager.GetWall());
		Game.Run("click " + F + "Skill2");
		Assert.True(DataManager.Instance.IsDoubleCoin);
		Assert.Contains("Double coins!", Game.Show(F + "DoubleCoin"));
		EnemyController ec = GameManager.GetAllSpawnedEnemies()[0];
		while (!ec.IsDead)
			Play.TapEnemy();
		// From zero coins, one kill's 23 is doubled to 46.
		Assert.Equal(46, DataManager.GetCoin());
		Game.Run("click " + F + "Skill0");
		Game.Run("wait 30");
		// After 30 s the wall shows a two-decimal HP slider in the HUD pool.
		Assert.Matches(@"WallHp\(Clone\)/Hp  \[slider 0\.\d\d\]", Game.Show("Canvas/HudPool"));
		Game.Run("drag " + F + "Skill1 \"560 130\"");
		Assert.Contains("only be one wall", Game.Show(F + "Hint"));
		Game.Run("click " + F + "Skill0");
		// With too few coins for skill 0, the game pauses and offers the shop.
		Assert.True(GameManager.IsGamePause());
		Assert.Contains("Insufficient coin", Game.Show("Dialog"));
		Game.Run("click Dialog/Confirm/Container/OkBtn");
		Assert.Contains("VideoBtn", Game.Show("Canvas/Shop"));
	}
}
