using UnityEngine;

/// <summary>
/// Pool names passed as strings; spawning and despawning calls must use the same constant to reach
/// the same pool.
/// </summary>
public class PoolConst  
{
	/// ** For projectiles
	public const string PROJECTILE = "Projectile";
	public const string HIT = "HitEffect";
	public const string SPAWNEFFECT = "SpawnEffect";

	/// ** For audio
	public const string AUDIO = "Audio";

	/// ** For enemies
	public const string ENEMY = "Enemy";

	/// ** For enemy projectiles
	public const string ENEMYPROJECTILE = "EnemyProjectile";
	public const string ENEMYPROJECTILEHIT = "EnemyProjectileHit";

	/// ** For effects
	public const string FX = "Fx";

	/// ** For Hud
	public const string HUD = "Hud";

	/// ** For Skills
	public const string UISKILLMANAGER = "UISkill";
}
