/*
 * Persists the player's progress in PlayerPrefs under fixed keys: coins, highest open level,
 * stars, losses, turret and skill levels, loadout and best ranking result. Per-level or per-id
 * values use a prefix with the number appended, such as "star_12". Awake seeds a new install's
 * defaults once, detected by the absence of a uuid, and subscribes to completed purchases. Each
 * public static accessor first checks the instance set in Awake and falls back to 0, false, an
 * empty string or an empty list, so calls made before Awake neither read nor write storage.
 */
using UnityEngine;
using System.Collections.Generic;

//The player's progress, kept in PlayerPrefs.
public class DataManager : MonoBehaviour
{
	private static DataManager instance;
	public static DataManager Instance { get { return instance; } }

	public const int MAX_LEVEL = 200;
	public const int START_COIN = 2000;
	//the discounted coin pack offered when a fight is lost (SdkManager's product5)
	public const string DISCOUNT_ITEM = "com.pritedex.iwanttdeng.item205";

	const string KEY_UUID = "uuid";
	const string KEY_FIRST_PLAY = "firstPlay";
	const string KEY_COIN = "coin";
	const string KEY_LEVEL = "level";
	const string KEY_STAR = "star_";
	const string KEY_FAILED = "failed_";
	const string KEY_TURRET = "turret_";
	const string KEY_TURRET_USED = "turretUsed_";
	const string KEY_SKILL = "skill_";
	const string KEY_SELECTED_TURRETS = "selectedTurrets";
	const string KEY_SELECTED_SKILLS = "selectedSkills";
	const string KEY_RANK_LEVEL = "rankLevel";
	const string KEY_RANK_STAR = "rankStar";
	const string KEY_RANK_COST = "rankCost";
	const string KEY_RANK_NAME = "rankName";
	const string KEY_RANK_SET = "rankSet";
	const string KEY_BUY_DISCOUNT = "buyDiscount";

	/// <summary>
	/// When set, AddCoin doubles positive amounts only; a negative amount (spending) is never
	/// doubled.
	/// </summary>
	public bool IsDoubleCoin = false;

	bool inited = false;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);

		// The uuid key marks an initialised save, so a missing one means a first launch; all
		// defaults are then written in one batch and saved together.
		if (!PlayerPrefs.HasKey(KEY_UUID))
		{
			//a new player: the tutorial first, level 1 open, the machine gun and the bombard at level 1 and selected,
			//the crystal turret at level 1 for the tutorial to equip
			PlayerPrefs.SetString(KEY_UUID, System.Guid.NewGuid().ToString());
			PlayerPrefs.SetInt(KEY_FIRST_PLAY, 1);
			PlayerPrefs.SetInt(KEY_COIN, START_COIN);
			PlayerPrefs.SetInt(KEY_LEVEL, 1);
			PlayerPrefs.SetInt(KEY_TURRET + (int)TurretType.MachineGun, 1);
			PlayerPrefs.SetInt(KEY_TURRET + (int)TurretType.Crystal, 1);
			PlayerPrefs.SetInt(KEY_SKILL + 0, 1);
			PlayerPrefs.SetString(KEY_SELECTED_TURRETS, ((int)TurretType.MachineGun).ToString());
			PlayerPrefs.SetString(KEY_SELECTED_SKILLS, "0");
			PlayerPrefs.Save();
		}

		// Unsubscribing first keeps the static handler subscribed only once even if Awake runs
		// again.
		Unibiller.onPurchaseCompleteEvent -= OnPurchased;
		Unibiller.onPurchaseCompleteEvent += OnPurchased;

		inited = true;
	}

	/// <summary>
	/// Only the discount pack's id is recorded; every other completed purchase is ignored here.
	/// </summary>
	static void OnPurchased(PurchaseEvent e)
	{
		if (e.PurchasedItem.Id != DISCOUNT_ITEM)
			return;

		SetInt(KEY_BUY_DISCOUNT, 1);
	}

	static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Empty entries are dropped, so an unset key gives an empty list; an entry that is not a
	/// number makes int.Parse throw.
	/// </summary>
	static List<int> GetList(string key)
	{
		List<int> result = new List<int>();
		foreach (string s in PlayerPrefs.GetString(key).Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			result.Add(int.Parse(s));
		}

		return result;
	}

	static void SetList(string key, List<int> list)
	{
		// Stored as comma-joined numbers, the form GetList splits back.
		PlayerPrefs.SetString(key, string.Join(",", list));
		PlayerPrefs.Save();
	}

	public static bool IsInited()
	{
		if (instance == null)
			return false;

		return instance.inited;
	}

	public static string GetUUID()
	{
		if (instance == null)
			return string.Empty;

		return PlayerPrefs.GetString(KEY_UUID);
	}

	public static bool GetFirstPlay()
	{
		if (instance == null)
			return false;

		return PlayerPrefs.GetInt(KEY_FIRST_PLAY) == 1;
	}

	public static void SetFirstPlayFalse()
	{
		if (instance == null)
			return;

		SetInt(KEY_FIRST_PLAY, 0);
	}

	public static int GetCoin()
	{
		if (instance == null)
			return 0;

		return PlayerPrefs.GetInt(KEY_COIN);
	}

	public static void AddCoin(int coin)
	{
		if (instance == null)
			return;

		// With IsDoubleCoin on, a reward of 150 is stored as 300.
		if (coin > 0 && instance.IsDoubleCoin)
			coin *= 2;

		// The balance is read back and rewritten rather than incremented. Afterwards the fight
		// panel refreshes its coin display, and so does the chapter screen when one exists.
		SetInt(KEY_COIN, GetCoin() + coin);

		FightPanel.UpdateCoin();
		if (ChapterSelect.Instance != null)
			ChapterSelect.Instance.UpdateCoin();
	}

	//the highest open level
	public static int GetCurrentLevel()
	{
		if (instance == null)
			return 0;

		return PlayerPrefs.GetInt(KEY_LEVEL);
	}

	public static void LevelClear(int level)
	{
		if (instance == null)
			return;

		// Only clearing the newest open level opens the next one, and never past MAX_LEVEL.
		// Clearing 7 with current 7 stores 8, replaying 5 changes nothing, and clearing 200 leaves
		// 200.
		if (level >= GetCurrentLevel() && level < MAX_LEVEL)
			SetInt(KEY_LEVEL, level + 1);
	}

	//how often each level was lost
	public static void LevelFailed(int level)
	{
		if (instance == null)
			return;

		// An unset counter reads as 0, so the first loss stores 1.
		SetInt(KEY_FAILED + level, PlayerPrefs.GetInt(KEY_FAILED + level) + 1);
	}

	public static int GetLevelStar(int level)
	{
		if (instance == null)
			return 0;

		return PlayerPrefs.GetInt(KEY_STAR + level);
	}

	public static void UpdateLevelStar(int level, int star)
	{
		if (instance == null)
			return;

		// Stars only ever rise: a 2-star replay of a 3-star level keeps 3.
		if (star > GetLevelStar(level))
			SetInt(KEY_STAR + level, star);
	}

	//the best win for the ranking: the higher level, then more stars, then less time (cost in seconds, kept in milliseconds)
	public static void UpdateRank(int level, int star, float cost)
	{
		if (instance == null)
			return;

		// Milliseconds keep sub-second differences in an int: 42.3456 s becomes 42346.
		int costMs = Mathf.RoundToInt(cost * 1000f);
		int bestLevel = GetCurrentRankLevel();
		int bestStar = GetCurrentRankLevelStar();
		// Compared in order: level 10 beats level 9 at any star count or time. At level 10 with 3
		// stars each, 41000 ms replaces 42346 ms. With nothing stored yet, every read is 0, so any
		// win at level 1 or higher is stored.
		if (level > bestLevel || (level == bestLevel && (star > bestStar || (star == bestStar && costMs < GetCurrentRankLevelCost()))))
		{
			PlayerPrefs.SetInt(KEY_RANK_LEVEL, level);
			PlayerPrefs.SetInt(KEY_RANK_STAR, star);
			PlayerPrefs.SetInt(KEY_RANK_COST, costMs);
			PlayerPrefs.Save();
		}
	}

	public static int GetCurrentRankLevel()
	{
		if (instance == null)
			return 0;

		return PlayerPrefs.GetInt(KEY_RANK_LEVEL);
	}

	public static int GetCurrentRankLevelStar()
	{
		if (instance == null)
			return 0;

		return PlayerPrefs.GetInt(KEY_RANK_STAR);
	}

	public static int GetCurrentRankLevelCost()
	{
		if (instance == null)
			return 0;

		return PlayerPrefs.GetInt(KEY_RANK_COST);
	}

	public static string GetRankName()
	{
		if (instance == null)
			return string.Empty;

		return PlayerPrefs.GetString(KEY_RANK_NAME);
	}

	public static bool GetIsRankSet()
	{
		if (instance == null)
			return false;

		return PlayerPrefs.GetInt(KEY_RANK_SET) == 1;
	}

	//the nickname the rank server accepted
	public static void SetIsRankSetTure(string name)
	{
		if (instance == null)
			return;

		// The name is written first, and the flag's SetInt then saves both together.
		PlayerPrefs.SetString(KEY_RANK_NAME, name);
		SetInt(KEY_RANK_SET, 1);
	}

	public static List<int> GetSelectedTurrets()
	{
		if (instance == null)
			return new List<int>();

		return GetList(KEY_SELECTED_TURRETS);
	}

	public static void SetSelectedTurrets(List<int> turrets)
	{
		if (instance == null)
			return;

		SetList(KEY_SELECTED_TURRETS, turrets);
	}

	public static List<int> GetSelectedSkills()
	{
		if (instance == null)
			return new List<int>();

		return GetList(KEY_SELECTED_SKILLS);
	}

	public static void SetSelectedSkills(List<int> skills)
	{
		if (instance == null)
			return;

		SetList(KEY_SELECTED_SKILLS, skills);
	}

	//0: not bought yet, 1..3
	public static int GetTurretLevel(int id)
	{
		if (instance == null)
			return 0;

		return PlayerPrefs.GetInt(KEY_TURRET + id);
	}

	public static void TurretLevelUp(int id)
	{
		if (instance == null)
			return;

		// Capped at level 3: raising a level-3 turret stores 3 again, and an unbought turret (0)
		// becomes 1.
		SetInt(KEY_TURRET + id, Mathf.Min(GetTurretLevel(id) + 1, 3));
	}

	//how often each turret was switched to
	public static void TurretUsed(int id)
	{
		if (instance == null)
			return;

		SetInt(KEY_TURRET_USED + id, PlayerPrefs.GetInt(KEY_TURRET_USED + id) + 1);
	}

	public static int GetSkillLevel(int id)
	{
		if (instance == null)
			return 0;

		return PlayerPrefs.GetInt(KEY_SKILL + id);
	}

	public static void SkillLevelUp(int id)
	{
		if (instance == null)
			return;

		SetInt(KEY_SKILL + id, Mathf.Min(GetSkillLevel(id) + 1, 3));
	}

	//whether the discounted coin pack was bought (then a lost fight no longer offers it)
	public static bool GetBuyDiscount()
	{
		if (instance == null)
			return false;

		return PlayerPrefs.GetInt(KEY_BUY_DISCOUNT) == 1;
	}
}
