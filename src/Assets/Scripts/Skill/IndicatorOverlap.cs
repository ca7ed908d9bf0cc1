/*
 * Tracks enemies inside this trigger collider and highlights the ones a skill would hit. Trigger
 * enter and exit add and remove EnemyControllers from enteredEnemies. Each frame, Update drops
 * dead or inactive enemies, then sets hitEnemies to all of them or, with LimitOne, only the
 * closest one, and highlights each. Callers read the current selection through GetHitEnemies, and
 * OnEnable resets both lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class IndicatorOverlap : MonoBehaviour
{
	public	bool	LimitOne;
	public	List<EnemyController>	enteredEnemies;
	public List<EnemyController> hitEnemies;
	
	private void OnEnable()
    {
		enteredEnemies = new List<EnemyController>();
		hitEnemies = new List<EnemyController>();
	}

    public List<EnemyController> GetHitEnemies()
    {
        return hitEnemies;
    }

	private void OnTriggerEnter( Collider c )
    {
		EnemyController ec = c.GetComponent<EnemyController>();
		if( ec == null )
        {
			return;
		}

		enteredEnemies.Add(ec);
	}
	
	void Update()
    {
		// The loop walks backwards so removing an entry does not skip the next one.
		for( int i=enteredEnemies.Count-1; i>=0; i-- )
        {
			if(enteredEnemies[i].IsDead || !enteredEnemies[i].gameObject.activeInHierarchy )
            {
				enteredEnemies.Remove( enteredEnemies[i] );
			}
		}
			
		if( !LimitOne )
        {
			hitEnemies = new List<EnemyController>(enteredEnemies);
		}
        else
        {
			GetClosest();
		}

        for (int i = 0; i < hitEnemies.Count; i++)
        {
            // Highlighting is set every frame here and cleared only in OnTriggerExit.
            hitEnemies[i].HighLight(true);
        }
	}

    private void OnTriggerExit(Collider c)
    {
        EnemyController ec = c.GetComponent<EnemyController>();
        if (ec == null)
        {
            return;
        }

        enteredEnemies.Remove(ec);
        hitEnemies.Remove(ec);
        ec.HighLight(false);
    }
	
	void GetClosest()
    {
		hitEnemies = new List<EnemyController>();
			
		// The search starts at 9999, so only an enemy closer than that can be chosen.
		float dist = 9999f;
		EnemyController target = null;
		// Distance is measured on the x/z plane, so height differences are ignored.
		Vector2 indicatorPos = new Vector2(transform.position.x, transform.position.z);
		for( int i=0; i<enteredEnemies.Count; i++ )
        {
			float distance = Vector2.Distance(new Vector2(enteredEnemies[i].transform.position.x, enteredEnemies[i].transform.position.z), indicatorPos);
			if( distance < dist )
            {
				target = enteredEnemies[i];
				dist = distance;
			}
		}
		if( target != null )
        {
			hitEnemies.Add( target );
		}
	}
}
