/*
 * Builds a Level from the "levels" table: each wave's enemy ids, its spawn interval bounds and
 * delay, the boss ids, and coin rewards. The static helpers turn the table's object lists into
 * strings or floats, and GetLevelById combines them and shuffles every wave.
 */
using UnityEngine;
using System.Collections.Generic;

public class Wave
{
	public List<string> Enemies;
	public float SpawnMinSpeed;
	public float SpawnMaxSpeed;
	public float WaveDelay;
}

public class Level
{
    public const string LEVELS = "levels";
	//id
	public int LevelId;
	//总敌人数
	public int AllEnemies;
	//僵尸波数
	public List<Wave> Waves;
	//Boss
	public List<string> Bosses;
	//怪物奖励
	public int BossCoin;
	//怪物爆币
	public int EnemyCoin;

	public static int GetGold(string id)
	{
		return DatabaseManager.Instance.GetInt(LEVELS, id, "gold");
	}

	public static List<string> GetBoss(string id)
	{
		List<object> lo = DatabaseManager.Instance.GetList(LEVELS, id, "Boss");
		List<string> result = new List<string>();
		for (int i = 0; i < lo.Count; ++i)
		{
			result.Add(lo[i].ToString());
		}

		return result;
	}

	public static List<float> SpawnMinSpeed(string id)
	{
		List<object> lo = DatabaseManager.Instance.GetList(LEVELS, id, "WaveSpawnMinSpeed");
		List<float> result = new List<float>();
		for (int i = 0; i < lo.Count; ++i)
		{
			result.Add(float.Parse(lo[i].ToString()));
		}

		return result;
	}

	public static List<float> SpawnMaxSpeed(string id)
	{
		List<object> lo = DatabaseManager.Instance.GetList(LEVELS, id, "WaveSpawnMaxSpeed");
		List<float> result = new List<float>();
		for (int i = 0; i < lo.Count; ++i)
		{
			result.Add(float.Parse(lo[i].ToString()));
		}

		return result;
	}

	public static List<float> WaveDelay(string id)
	{
		List<object> lo = DatabaseManager.Instance.GetList(LEVELS, id, "WaveDelay");
		List<float> result = new List<float>();
		for (int i = 0; i < lo.Count; ++i)
		{
			result.Add(float.Parse(lo[i].ToString()));
		}

		return result;
	}

	/// <summary>
	/// Each entry is "name-count" and expands to count copies of name; for example, a wave of "a-2"
	/// and "b-1" becomes a, a, b. Every wave entry must be a List&lt;object&gt;.
	/// </summary>
	public static List<List<string>> WaveEnemies(string id)
	{
		List<object> lo = DatabaseManager.Instance.GetList(LEVELS, id, "Waves");

		List<List<string>> result = new List<List<string>>();

		for (int i = 0; i < lo.Count; ++i)
		{
			List<string> wave = new List<string>();

			List<string> ls = new List<string>();
			List<object> entries = (List<object>)lo[i];
			for (int j = 0; j < entries.Count; ++j)
			{
				ls.Add(entries[j].ToString());
			}

			for (int j = 0; j < ls.Count; ++j)
			{
				string name = ls[j].Split('-')[0];
				int count = System.Convert.ToInt32(ls[j].Split('-')[1]);
				for (int k = 0; k < count; ++k)
				{
					wave.Add(name);
				}
			}

			result.Add(wave);
		}
		return result;
	}

	public static Level GetLevelById(int level)
	{
		Level result = new Level();

		result.LevelId = level;

		int goldAll = GetGold(level.ToString());

		float gold = goldAll;

		// Coins shrink for levels replayed well below the current one: 20% less for each level
		// beyond the first, with a floor of 20%. For example, current level 5 replaying level 2
		// gives levelSub 3 and 60% of the gold, while replaying level 4 or 5 keeps 100%.
		int levelSub = DataManager.GetCurrentLevel() - level;

		if (levelSub > 1)
		{
			float percent = 1f - ((levelSub - 1) * 0.2f);
			if (percent < 0.2f)
				percent = 0.2f;
			gold = percent * goldAll;
		}

		List<string> bosses = GetBoss(level.ToString());
		result.Bosses = bosses;

		// A fifth of the gold goes to the bosses, split evenly among them, and the remaining four
		// fifths go to ordinary enemies.
		float goldBoss = gold * 0.2f;
		float goldEnemy = gold * 0.8f;

		result.BossCoin = Mathf.RoundToInt(goldBoss / bosses.Count);

		result.Waves = new List<Wave>();
		result.AllEnemies = 0;

		List<List<string>> waveEnemies = WaveEnemies(level.ToString());
		List<float> waveSpawnMinSpeed = SpawnMinSpeed(level.ToString());
		List<float> waveSpawnMaxSpeed = SpawnMaxSpeed(level.ToString());
		List<float> waveWaveDelay = WaveDelay(level.ToString());

		// The enemy, minimum speed, maximum speed and delay lists are matched by wave index, so
		// each of the three float lists needs at least as many entries as there are waves.
		for (int i = 0; i < waveEnemies.Count; ++i)
		{
			Wave w = new Wave();
			w.Enemies = waveEnemies[i];
			StringHelper.Shuffle<string>(w.Enemies);
			w.SpawnMinSpeed = waveSpawnMinSpeed[i];
			w.SpawnMaxSpeed = waveSpawnMaxSpeed[i];
			w.WaveDelay = waveWaveDelay[i];
			result.AllEnemies += w.Enemies.Count;
			result.Waves.Add(w);
		}

		// The boss count is subtracted from AllEnemies before the split. For example, 1000 gold,
		// one boss and 21 entries give 800 / 20 = 40 coins each.
		result.EnemyCoin = Mathf.RoundToInt(goldEnemy / (result.AllEnemies - bosses.Count));

		return result;
	}
}
