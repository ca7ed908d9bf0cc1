/*
 * Drives the game with scripted input to check the first-play tutorial: finishing it must clear
 * the first-play flag, select turrets 0 and 5 and open level 1, while escape asks first and, once
 * confirmed, returns to the main panel with its music playing.
 */
using Xunit;

public class TutorialTests
{
	/// <summary>
	/// Path prefix of the tutorial's icons that the steps click or drag.
	/// </summary>
	const string C = "Canvas/Tutorial/Container/";

	[Fact]
	public void FirstPlayTeachesFiveEnemiesTurretSwitchSkillTapAndDragEquipAndStart()
	{
		Game.Boot(tutorialSkipped: false);
		//each input, then what the screen shows next (the pointed-at icon sits in the tutorial's Container)
		string[] play =
		{
			"wait 2", "Red turret",
			"tap 650 356 3", "Tap to use skill",
			"click " + C + "Skill0", "",
			"wait 3", "Blue turret",
			"click " + C + "Turret1", "Blue rockets",
			"tap 652 350 5", "Drag the skill icon",
			"drag " + C + "Skill1 649 360", "",
			"wait 3", "enemy Green",
			"click " + C + "Turret2", "laser class",
			"tap 652 350 5", "",
			"wait 2", "Tap Turrets button",
			"click " + C + "TurretsBtn", "Drag a new turret",
			"drag " + C + "T5 " + C + "Slot1", "get back to main screen",
			"click " + C + "CloseBtn", "Please tap Start",
		};
		// Steps by two, so play[i] is an input and play[i + 1] the text the screen must then
		// contain.
		for (int i = 0; i < play.Length; i += 2)
		{
			Game.Run(play[i]);
			Assert.Contains(play[i + 1], Game.Show());
		}
		// The flag must still be set after the last guided step, and be cleared only once Start is
		// tapped and a second passes.
		Assert.True(DataManager.GetFirstPlay());
		Game.Run("click " + C + "StartBtn");
		Game.Run("wait 1");
		Assert.False(DataManager.GetFirstPlay());
		Assert.Equal(new[] { 0, 5 }, DataManager.GetSelectedTurrets());
		Assert.Contains("\"1\"", Game.Show("Canvas/FightPanel/Level"));
		Assert.Equal("Canvas/Tutorial is not active", Game.Show("Canvas/Tutorial"));
	}

	[Fact]
	public void EscapeAsksBeforeSkippingTheTutorial()
	{
		Game.Boot(tutorialSkipped: false);
		Game.Run("wait 2");
		Game.Run("key escape");
		Assert.Contains("skip the guide", Game.Show("Dialog"));
		Game.Run("click Dialog/Confirm/Container/CancelBtn");
		Assert.True(DataManager.GetFirstPlay());
		// Cancelling leaves the tutorial on its first step.
		Assert.Contains("Red turret", Game.Show("Canvas/Tutorial"));

		Game.Run("key escape");
		Game.Run("click Dialog/Confirm/Container/OkBtn");
		Game.Run("wait 1");
		Assert.False(DataManager.GetFirstPlay());
		Assert.False(GameManager.IsGamePlaying());
		Assert.Equal("Canvas/Tutorial is not active", Game.Show("Canvas/Tutorial"));
		Assert.Contains("\"Level 1\"", Game.Show("Canvas/MainPanel/Chapter/Detail"));
		Assert.DoesNotContain("enemy ", Game.Show());
		Assert.True(BgmManager.Instance.Main.isPlaying);
	}
}
