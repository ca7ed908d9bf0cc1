/*
 * Boots into a fight and checks the fight HUD through the show command and the Text components
 * under Canvas/HudPool. The checks cover the FPS label and full-screen camera, a timed
 * defence-down label, the slow label and HP slider from turret 11, laser damage numbers styled by
 * critical hits, and the coin label rolling up to a new total.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests
{
	/// <summary>
	/// Takes the text between the first pair of double quotes in the show output and drops
	/// thousands separators, so a label shown as "1,234" reads as 1234.
	/// </summary>
	static int Coin()
	{
		return int.Parse(Game.Show("Canvas/FightPanel/Coin/Text").Split('"')[1].Replace(",", ""));
	}

	[Fact]
	public void HpBarsBuffIconsDamageNumbersCriticalYellowCoinRollFpsAndCamera()
	{
		Game.Boot();
		Play.Start();
		Assert.Contains("\"30 fps\"", Game.Show("Canvas/FPS"));
		Assert.Equal(new Rect(0f, 0f, 1f, 1f), Camera.main.rect);
		// The buff starts after 0.5 s and lasts 0.5 s, so its label is checked at 0.2 s and
		// checked gone after 0.5 s more.
		GameManager.GetAllSpawnedEnemies()[0].gameObject.AddComponent<DefDown>().DelayBuff(0.5f, 0.5f);
		Game.Run("wait 0.2");
		Assert.Contains("\"defence down\"", Game.Show("Canvas/HudPool"));
		Game.Run("wait 0.5");
		Assert.DoesNotContain("defence down", Game.Show("Canvas/HudPool"));
		TurretManager.SwitchTurret(11, 1);
		Play.TapEnemy("1");
		string hud = Game.Show("Canvas/HudPool");
		Assert.Contains("SpeedDown  \"slowed\"", hud);
		Assert.Matches(@"EnemyHud\(Clone\)/Hp  \[slider 0\.\d\d\]", hud);
		Game.Run("wait 1.6");
		TurretManager.SwitchTurret(13, 1);
		//the laser deals 9 a tick, doubled on a critical hit (10%)
		int normal = 0, critical = 0;
		// Taps at most 20 times and stops at the first critical number, so the assert after the
		// loop fails only if no critical came up.
		for (int i = 0; i < 20 && critical == 0; i++)
		{
			Play.TapEnemy("0.3");
			foreach (Text t in Commands.Find("Canvas/HudPool").GetComponentsInChildren<Text>())
			{
				bool crit = t.text == "18";
				Assert.True(crit || t.text == "9", t.text);
				Assert.Equal(crit ? Color.yellow : Color.red, t.color);
				Assert.Equal(crit ? 1.5f : 1f, t.transform.parent.localScale.x);
				normal += crit ? 0 : 1;
				critical += crit ? 1 : 0;
			}
		}
		Assert.True(normal > 0 && critical > 0);
		int coin = DataManager.GetCoin();
		DataManager.AddCoin(1000);
		Game.Run("wait 0.4");
		// The label rolls toward the new total: after 0.4 s it lies strictly between the old and
		// new values, and after another second it shows all 1000 added coins.
		Assert.InRange(Coin(), coin + 1, coin + 999);
		Game.Run("wait 1");
		Assert.Equal(coin + 1000, Coin());
	}
}
