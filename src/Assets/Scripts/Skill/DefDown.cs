/*
 * Lowers the defence of the enemy this is attached to. DelayBuff stores the values and calls
 * EnemyVital.DefDown, and Update then counts down the duration each frame. RemoveBuff restores
 * defence, refreshes the buff HUD and destroys this component.
 */
using UnityEngine;

public class DefDown : Buff
{
	public	float	Percentage;
	
	private	float 	remainTime;
	private	bool	started;
	
	private void Update()
	{
		// Until DelayBuff runs, the countdown does not start and the component stays.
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
	
	public	void	DelayBuff(	float	percentage, float duration )
	{
		Percentage = percentage;
		remainTime	= duration;
		ApplyBuff();
		started = true;
	}
	
	private	void	ApplyBuff()
	{
		EnemyVital ev = GetComponent<EnemyVital>();
		ev.DefDown(Percentage);
		EnemyController ec = GetComponent<EnemyController>();
		ec.UpdateBuffHud();
	}
	
	public override void RemoveBuff()
	{
		EnemyVital ev = GetComponent<EnemyVital>();
		ev.DefNormal();
		EnemyController ec = GetComponent<EnemyController>();
		ec.UpdateBuffHud();
		Destroy(this);
	}
}
