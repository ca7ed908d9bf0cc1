using System.Collections.Generic;

//The levels that lend a turret (at the level it can first be bought) or a skill for one fight.
public class TutorialBuyData
{
	public const string TUTORIAL_BUY = "tutorialbuy";
	const string TURRET = "turret";
	const string SKILL = "skill";

	static List<object> Levels(string kind)
	{
		return DatabaseManager.Instance.GetList(TUTORIAL_BUY, kind, "Levels");
	}

	//the id lent at this level; at any other level the one lent last before it (the first before any)
	static int GetId(string kind, int level)
	{
		List<object> levels = Levels(kind);
		List<object> ids = DatabaseManager.Instance.GetList(TUTORIAL_BUY, kind, "Ids");
		int result = System.Convert.ToInt32(ids[0]);
		for (int i = 0; i < levels.Count && System.Convert.ToInt32(levels[i]) <= level; ++i)
		{
			result = System.Convert.ToInt32(ids[i]);
		}

		return result;
	}

	public static bool IsTutorialLevel(int level)
	{
		return Levels(TURRET).Contains((long)level);
	}

	public static int GetTurret(int level)
	{
		return GetId(TURRET, level);
	}

	public static bool IsExpSkillLevel(int level)
	{
		return Levels(SKILL).Contains((long)level);
	}

	public static int GetExpSkillId(int level)
	{
		return GetId(SKILL, level);
	}
}
