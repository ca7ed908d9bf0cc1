using UnityEngine;
using UnityEngine.UI;

public class Wall : MonoBehaviour
{
	// where the HP bar follows (e.g. a child above the wall)
	public Transform HudPoint;

	private float maxHp;
	private float hp;
	private Transform hud;
	private Slider hpBar;

	// skill 5 has spawned this wall (Fx pool) at the indicator
	public void Build(int level)
	{
		maxHp = hp = SkillData.GetWallHpById(5, level);

		hud = HudManager.AssignHud(HudManager.Instance.WallHp, HudPoint);
		hpBar = hud.GetComponentInChildren<Slider>();
		hpBar.value = 1;

		GameManager.SetWall(this);
	}

	public void OnHit(float atk)
	{
		hp -= atk;
		hpBar.value = Mathf.Max(hp, 0) / maxHp;

		if (hp <= 0)
		{
			GameManager.WallDestroy();
			HudManager.DespawnHud(hud);
			FxManager.Despawn(transform);
		}
	}
}
