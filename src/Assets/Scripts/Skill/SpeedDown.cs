/*
 * Slows the enemy this is attached to. DelayBuff stores the percentage and calls
 * EnemyVital.SpeedDown, and Update then counts down the duration each frame. RemoveBuff calls
 * SpeedNormal, refreshes the buff HUD and destroys this component.
 */
using UnityEngine;

public class SpeedDown : Buff
{
	public	float	Percentage;
	public	float	Duration;
	
	private	float 	remainTime;
	private	bool	started;
	
	private void Update()
	{
		if(started==false)
		{
			return;
		}
		
		remainTime -= Time.deltaTime;
		
		// The check uses <= 0, so a zero or negative duration ends the buff on the first frame
		// after it starts.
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
		ev.SpeedDown(Percentage);
		EnemyController ec = GetComponent<EnemyController>();
		ec.UpdateBuffHud();
	}
	
	public override void RemoveBuff()
	{
		EnemyVital ev = GetComponent<EnemyVital>();
		ev.SpeedNormal();
		EnemyController ec = GetComponent<EnemyController>();
		ec.UpdateBuffHud();
		Destroy(this);
	}
}
