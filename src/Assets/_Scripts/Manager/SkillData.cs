/*
 * Reads skill attributes from the "skills" table. Each row is keyed by skill id and level joined
 * with an underscore, and each getter returns one column through the database's typed string,
 * float or int accessors.
 */
using UnityEngine;

public class SkillData
{
	public const string SKILLS = "skills";
	/// <summary>
	/// Key example: id 3 at level 2 reads row "3_2", so each upgrade level of a skill is a separate
	/// row.
	/// </summary>
	public static string GetName(int id, int level)
	{
		return DatabaseManager.Instance.GetString(SKILLS, string.Format("{0}_{1}", id, level), "Name");
	}

	public static string GetDesc(int id, int level)
	{
		return DatabaseManager.Instance.GetString(SKILLS, string.Format("{0}_{1}", id, level), "Desc");
	}

	public static float GetSkillCdById(int id, int level)
    {
        return DatabaseManager.Instance.GetFloat(SKILLS, string.Format("{0}_{1}", id, level), "Cd");
	}

	public static float GetDamageById(int id, int level)
	{
		return DatabaseManager.Instance.GetFloat(SKILLS, string.Format("{0}_{1}", id, level), "Damage");
	}

	public static float GetPercentageDamageById(int id, int level)
	{
		return DatabaseManager.Instance.GetFloat(SKILLS, string.Format("{0}_{1}", id, level), "PercentDamage");
	}

	public static float GetSpeedDownPercentageById(int id, int level)
	{
		return DatabaseManager.Instance.GetFloat(SKILLS, string.Format("{0}_{1}", id, level), "SpeedDownPercentage");
	}

	public static float GetSpeedDownDurationById(int id, int level)
	{
		return DatabaseManager.Instance.GetFloat(SKILLS, string.Format("{0}_{1}", id, level), "SpeedDownDuration");
	}

	public static float GetStunDurationById(int id, int level)
	{
		return DatabaseManager.Instance.GetFloat(SKILLS, string.Format("{0}_{1}", id, level), "StunDuration");
	}

	public static float GetDoubleDurationById(int id, int level)
	{
		return DatabaseManager.Instance.GetFloat(SKILLS, string.Format("{0}_{1}", id, level), "DoubleDuration");
	}

	public static float GetWallHpById(int id, int level)
	{
		return DatabaseManager.Instance.GetFloat(SKILLS, string.Format("{0}_{1}", id, level), "WallHp");
	}

	/// <summary>
	/// The three cost getters read integer columns, unlike the float combat values above.
	/// </summary>
	public static int GetBaseCostById(int id, int level)
	{
		return DatabaseManager.Instance.GetInt(SKILLS, string.Format("{0}_{1}", id, level), "UseCost");
	}

	public static int GetCostGrowthById(int id, int level)
	{
		return DatabaseManager.Instance.GetInt(SKILLS, string.Format("{0}_{1}", id, level), "CostGrown");
	}

	public static int GetUpgradeCostById(int id, int level)
	{
		return DatabaseManager.Instance.GetInt(SKILLS, string.Format("{0}_{1}", id, level), "UpgradeCost");
	}
}
