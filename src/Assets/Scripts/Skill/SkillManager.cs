using UnityEngine;
using System.Collections.Generic;

public class SkillManager : MonoBehaviour
{
	private static SkillManager instance;

	public static SkillManager Instance { get { return instance; } }

	// skill icons by skill id (0..5)
	public Sprite[] Sprites;
	// frame of a skill slot holding a usable skill, and of an empty one
	public Sprite SkillFrameSprite;
	public Sprite DisableSprite;

	// fire effect prefab that Poison sticks on a burning enemy (Fx pool)
	public Transform FireBuff;

	// effect prefabs by skill id 0..4 (Fx pool): click skills show theirs at a skill spawn point, drag skills at the indicator
	public Transform[] Effects;

	// inactive indicators in the scene, each with an IndicatorOverlap on a trigger collider
	public Transform SlowIndicator;
	public Transform DamageIndicator;
	public Transform WallIndicator;

	// wall prefab with a Wall component and children WallAttackZone / WallFarAttackZone (trigger colliders)
	public Transform WallPrefab;

	// true while a skill is being dragged onto the field (taps then do not fire)
	public bool IsDragging;

	const float EffectDuration = 2f;

	void Awake()
	{
		instance = this;
	}

	public static Sprite GetSprite(int id)
	{
		if (instance == null)
			return null;

		return instance.Sprites[id];
	}

	public static Transform GetSkillIndicator(int id)
	{
		if (instance == null)
			return null;

		switch (id)
		{
			case 2:
				return instance.SlowIndicator;
			case 4:
				return instance.DamageIndicator;
			case 5:
				return instance.WallIndicator;
		}
		return null;
	}

	public static Vector3 ClampIndicatorPos(int id, Vector3 pos)
	{
		return new Vector3(Mathf.Clamp(pos.x, 30f, 47.5f), pos.y, Mathf.Clamp(pos.z, -3.25f, 18.5f));
	}

	public static void StartSkill(int id, int level, Vector3 pos, Quaternion rot, List<EnemyController> enemies)
	{
		if (instance == null)
			return;

		if (enemies == null)
			enemies = GameManager.GetAllSpawnedEnemies();
		// dying enemies leave GameManager's list while we walk it
		enemies = new List<EnemyController>(enemies);

		if (SkillIcon.IsClickTrigger(id))
			pos = SkillSpawnPoints.GetSpawnPosition();

		switch (id)
		{
			case 0:
			case 4:
				float damage = SkillData.GetDamageById(id, level);
				float percent = SkillData.GetPercentageDamageById(id, level);
				foreach (EnemyController ec in enemies)
				{
					if (!ec.IsDead)
						ec.OnSkillHit(damage + ec.GetComponent<EnemyVital>().MaxHp * percent);
				}
				break;
			case 1:
				DoubleCoin dc = DataManager.Instance.GetComponent<DoubleCoin>();
				if (dc == null)
					dc = DataManager.Instance.gameObject.AddComponent<DoubleCoin>();
				dc.DelayBuff(SkillData.GetDoubleDurationById(id, level));
				UISkillManager.ShowDoubleCoin();
				break;
			case 2:
				float percentage = SkillData.GetSpeedDownPercentageById(id, level);
				float duration = SkillData.GetSpeedDownDurationById(id, level);
				foreach (EnemyController ec in enemies)
				{
					if (ec.IsDead)
						continue;
					SpeedDown sd = ec.GetComponent<SpeedDown>();
					if (sd == null)
						sd = ec.gameObject.AddComponent<SpeedDown>();
					sd.DelayBuff(percentage, duration);
				}
				break;
			case 3:
				float stun = SkillData.GetStunDurationById(id, level);
				foreach (EnemyController ec in enemies)
				{
					if (ec.IsDead)
						continue;
					Stun st = ec.GetComponent<Stun>();
					if (st == null)
						st = ec.gameObject.AddComponent<Stun>();
					st.DelayBuff(stun);
				}
				break;
			case 5:
				Transform wall = FxManager.SpawnFx(instance.WallPrefab, pos, rot);
				wall.GetComponent<Wall>().Build(level);
				break;
		}

		if (id != 5)
			FxManager.SpawnFx(instance.Effects[id], pos, rot, EffectDuration);

		TutorialManager.OnSkillEngaged();
	}
}
