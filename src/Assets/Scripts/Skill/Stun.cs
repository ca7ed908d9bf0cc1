/*
 * Stuns the enemy this is attached to through EnemyVital.Stun for a duration counted down in
 * Update. RemoveBuff calls ResetStun, refreshes the buff HUD and destroys this component.
 */
using UnityEngine;

public class Stun : Buff 
{
	private	float 	remainTime;
	private	bool	started;
	
	private void Update()
	{
		if(started==false)
		{
			return;
		}
		
		remainTime -= Time.deltaTime;
		if( remainTime<=0 )
		{
			RemoveBuff();
		}
	}
	
	public	void	DelayBuff( float duration )
	{
		// The duration is in seconds, because Update subtracts Time.deltaTime from it.
		remainTime	= duration;
		ApplyBuff();
		started = true;
	}
	
	private	void	ApplyBuff()
	{
		EnemyVital ev = GetComponent<EnemyVital>();
		ev.Stun();
		EnemyController ec = GetComponent<EnemyController>();
		ec.UpdateBuffHud();
	}
	
	public override void RemoveBuff()
	{
		EnemyVital ev = GetComponent<EnemyVital>();
		ev.ResetStun();
		EnemyController ec = GetComponent<EnemyController>();
		ec.UpdateBuffHud();
		Destroy(this);
	}
}
