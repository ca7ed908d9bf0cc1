/*
 * Sets the shared DataManager double-coin flag and shows the fight-panel effect for a duration
 * counted down in Update. Afterwards it clears both and destroys itself.
 */
using UnityEngine;

public class DoubleCoin : Buff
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
		remainTime	= duration;
		ApplyBuff();
		started = true;
	}
	
	private	void	ApplyBuff()
	{
		// The flag lives on DataManager.Instance, so it affects the whole game rather than one
		// enemy.
		DataManager.Instance.IsDoubleCoin = true;
		FightPanel.ShowDoubleCoinEffect();
	}
	
	public override void RemoveBuff()
	{
		DataManager.Instance.IsDoubleCoin = false;
		FightPanel.HideDoubleCoinEffect();
		Destroy(this);
	}
}
