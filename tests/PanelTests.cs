/*
 * Drives the turret and skill panels by clicks and drags, then reads the outcome back from
 * DataManager and the bottom bar. Unlocking and upgrading take coins only when enough are held.
 * Otherwise a confirm dialog leads to the shop and nothing changes. Dragging a list entry onto a
 * slot equips it or swaps it with the item in that slot. Locked entries are never equipped, and a
 * turret's unlock button stays disabled until the player reaches its level.
 */
using Xunit;

public class PanelTests
{
	const string T = "Canvas/MainPanel/Turrets/";
	const string S = "Canvas/MainPanel/Skills/";

	[Fact]
	public void TurretPanelUnlocksEquipsAndSwapsTurrets()
	{
		Game.Boot();
		DataManager.LevelClear(5);	//levels 1..5 won: level 6 open
		Game.Run("click Canvas/MainPanel/Bottom/TurretsBtn");
		Game.Run("click " + T + "List/T1");
		// Turret 1 costs 900 to unlock, so a new player's 2000 coins leave 1100.
		Assert.Contains("\"900\"", Game.Show(T + "Cost"));
		Game.Run("wait 1");
		Game.Run("click " + T + "UnlockBtn");
		Assert.Equal(1, SettingsTests.Sounds());	//one switch sound for the new model
		Assert.Equal(1, DataManager.GetTurretLevel(1));
		Assert.Equal(1100, DataManager.GetCoin());
		Game.Run("drag " + T + "List/T1 " + T + "Slot1");
		Assert.Equal(new[] { 0, 1 }, DataManager.GetSelectedTurrets());
		// Dropping T1 on slot 0, where turret 0 sits, swaps the two rather than duplicating T1.
		Game.Run("drag " + T + "List/T1 " + T + "Slot0");
		Assert.Equal(new[] { 1, 0 }, DataManager.GetSelectedTurrets());
		Game.Run("drag " + T + "List/T2 " + T + "Slot2");	//a locked turret is not equipped
		Assert.Equal(2, DataManager.GetSelectedTurrets().Count);
		Game.Run("click " + T + "List/T0");
		Game.Run("click " + T + "UnlockBtn");	//1500 for level 2, 1100 coins: the shop is offered
		Assert.Contains("Insufficient coin", Game.Show("Dialog/Confirm"));
		Game.Run("click Dialog/Confirm/Container/OkBtn");
		// Confirming the insufficient-coin dialog opens the shop and leaves the turret level and
		// the coins unchanged.
		Assert.Contains("Pay1Btn", Game.Show("Canvas/Shop/Content"));
		Assert.Equal(1, DataManager.GetTurretLevel(0));
		Assert.Equal(1100, DataManager.GetCoin());
		Game.Run("click Canvas/Shop/Content/CloseBtn");
		Game.Run("click " + T + "CloseBtn");
		// After the panel closes, the bottom bar's first slot shows the swapped-in turret's model.
		Assert.Contains("[Turret1_1]", Game.Show("Canvas/MainPanel/Bottom/Turret0"));
	}

	//reopening the panel (TurretPanel.Refresh) refreshes the detail of the turret still selected
	[Fact]
	public void TurretUnlocksOnlyFromItsLevelOn()
	{
		Game.Boot();
		Game.Run("click Canvas/MainPanel/Bottom/TurretsBtn");
		Game.Run("click " + T + "List/T1");
		Assert.Contains("[button, not interactable]", Game.Show(T + "UnlockBtn"));
		Assert.Contains("\"Unlock at Level 4\"", Game.Show(T + "UnlockBtn"));
		// A click on the disabled button unlocks nothing.
		Game.Run("click " + T + "UnlockBtn");
		Assert.Equal(0, DataManager.GetTurretLevel(1));
		Game.Run("click " + T + "CloseBtn");
		DataManager.LevelClear(3);	//level 3 won: level 4 open
		Game.Run("click Canvas/MainPanel/Bottom/TurretsBtn");
		// The panel is reopened without clicking T1 again, yet the button now reads Unlock and is
		// enabled.
		Assert.Contains("[button]", Game.Show(T + "UnlockBtn"));
		Assert.Contains("\"Unlock\"", Game.Show(T + "UnlockBtn"));
	}

	[Fact]
	public void SkillPanelUpgradesEquipsAndSwapsSkills()
	{
		Game.Boot();
		Game.Run("click Canvas/MainPanel/Bottom/SkillsBtn");
		Game.Run("click " + S + "List/S1");
		Assert.Contains("\"Double Coin\"", Game.Show(S + "Title"));
		Game.Run("drag " + S + "List/S1 " + S + "Slot1");	//locked: not equipped
		Assert.Equal(new[] { 0 }, DataManager.GetSelectedSkills());
		// The upgrade to skill level 1 costs 1000, which leaves 1000 of the 2000 starting coins.
		Game.Run("click " + S + "UpgradeBtn");
		Assert.Equal(1, DataManager.GetSkillLevel(1));
		Assert.Equal(1000, DataManager.GetCoin());
		Game.Run("drag " + S + "List/S1 " + S + "Slot1");
		// The first drag puts S1 in slot 1, giving {0, 1}. Dropping it on slot 0 then swaps it
		// with skill 0, giving {1, 0}.
		Game.Run("drag " + S + "List/S1 " + S + "Slot0");
		Assert.Equal(new[] { 1, 0 }, DataManager.GetSelectedSkills());
		Game.Run("click " + S + "List/S5");
		Game.Run("click " + S + "UpgradeBtn");	//1800, 1000 coins: the shop is offered, and refused
		Game.Run("click Dialog/Confirm/Container/CancelBtn");
		// Cancel leaves the skill at level 0 and the shop hidden.
		Assert.Equal(0, DataManager.GetSkillLevel(5));
		Assert.Equal("Canvas/Shop/Content is not active", Game.Show("Canvas/Shop/Content"));
		Game.Run("click " + S + "CloseBtn");
		Assert.Contains("[Skill1]", Game.Show("Canvas/MainPanel/Bottom/Skill0"));
	}
}
