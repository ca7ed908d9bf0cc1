/*
 * Damages its enemy once per second for a duration. The Damage coroutine starts on enable and
 * idles each frame until DelayBuff sets the damage, duration and started flag. Each tick calls
 * OnPoisonHit, waits one second and takes one from remainTime. RemoveBuff despawns the fire
 * effect, refreshes the HUD and destroys the component.
 */
using UnityEngine;
using System.Collections;

public class Poison : Buff
{
	public	float	DamagePerSecond;
	
	private	float	remainTime;
	private	bool	started;

	private	Transform	buff;
	
	private void OnEnable()
	{
		StartCoroutine("Damage");
	}
	
	private void OnDisable()
	{
		// The coroutine is stopped by the same string name it was started with.
		StopCoroutine("Damage");
	}
	
	IEnumerator Damage()
	{
		while( true )
		{
			if(started==false)
			{
				yield return null;
				continue;
			}
			
			EnemyController ec = GetComponent<EnemyController>();
			// The first hit lands at once. For example, a duration of 3 hits at 0, 1 and 2
			// seconds, and the buff is removed at 3 seconds; 2.5 also gives three hits.
			ec.OnPoisonHit(DamagePerSecond);
			
			yield return new WaitForSeconds(1f);
			
			remainTime--;
			
			if( remainTime<=0 )
			{
				RemoveBuff();
				break;
			}
		}
	}
	
	public	void	DelayBuff( float damage, float duration )
	{
		DamagePerSecond = damage;
		remainTime	= duration;
		ApplyBuff();
		started = true;
	}
	
	private	void	ApplyBuff()
	{
		EnemyController ec = GetComponent<EnemyController>();
		ec.UpdateBuffHud();

		buff = FxManager.SpawnFx( SkillManager.Instance.FireBuff, ec.transform.position, Quaternion.identity );
		// Parenting the effect makes it follow the enemy.
		buff.parent = ec.transform;
	}
	
	public override void RemoveBuff()
	{
		if( buff != null )
		{
			FxManager.Despawn(buff);
		}

		EnemyController ec = GetComponent<EnemyController>();
		ec.UpdateBuffHud();
		
		Destroy(this);
	}
}
