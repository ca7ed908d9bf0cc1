/*
 * Toggles music and sound in the settings panel, checks that the game obeys them at once and after
 * a reboot on the same save, and checks that menu clicks play sounds. A sound counts as playing
 * while its copy in the PoolManager "Audio" pool is active, and ShopTests' sibling PanelTests
 * reuses that count.
 */
using PathologicalGames;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	const string C = "Canvas/Settings/Content/";

	[Fact]
	public void SoundAndMusicTogglesAreKeptAndObeyed()
	{
		string save = Game.Boot();
		Game.Run("click Canvas/MainPanel/SettingBtn");
		Game.Run("click " + C + "OpenBgAudio");
		// Turning music off stops the main background track at once.
		Assert.False(BgmManager.Instance.Main.isPlaying);
		Game.Run("click " + C + "OpenAudio");
		Game.Run("click " + C + "CloseBtn");
		// With sound off, selecting turret T1 starts no switch sound.
		Assert.Equal(0, TurretSwitchSounds());

		Game.Boot(save: save);	//the next run keeps both off
		Assert.False(BgmManager.Instance.Main.isPlaying);
		Game.Run("click Canvas/MainPanel/SettingBtn");
		Assert.Contains("[toggle off]", Game.Show(C + "OpenAudio"));
		Game.Run("click " + C + "OpenBgAudio");
		Assert.True(BgmManager.Instance.Main.isPlaying);
		Game.Run("click " + C + "OpenAudio");
		Game.Run("click " + C + "CloseBtn");
		// With sound turned back on, the same selection plays one.
		Assert.Equal(1, TurretSwitchSounds());
	}

	//loading a scene keeps the prefabs (AudioManager's click sound is made in Init)
	[Fact]
	public void MenuButtonsClickWhileSoundIsOn()
	{
		Game.Boot();
		// After the wait, the settings click is the only sound copy still active.
		Game.Run("wait 1");
		Game.Run("click Canvas/MainPanel/SettingBtn");
		Assert.Equal(1, Sounds());
	}

	static int TurretSwitchSounds()
	{
		Game.Run("click Canvas/MainPanel/Bottom/TurretsBtn");
		Game.Run("wait 1");
		Game.Run("click Canvas/MainPanel/Turrets/List/T1");
		return Sounds();
	}

	//sound copies playing in the "Audio" pool
	internal static int Sounds()
	{
		// Inactive children are copies that have finished and returned to the pool, so only active
		// ones are counted.
		Transform pool = PoolManager.Pools[PoolConst.AUDIO].transform;
		int n = 0;
		for (int i = 0; i < pool.childCount; i++)
			n += pool.GetChild(i).gameObject.activeSelf ? 1 : 0;
		return n;
	}
}
