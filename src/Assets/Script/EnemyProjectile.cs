/*
 * Reports the first base or wall zone a projectile enters to the callback set by the firing enemy,
 * passing true for the base and false for the wall.
 */
using UnityEngine;

public class EnemyProjectile : MonoBehaviour
{
    public System.Action<EnemyProjectile, bool> onHit;

    private bool isHit = false;

    /// <summary>
    /// Also clears the hit latch, so a pooled projectile can report again after reuse.
    /// </summary>
    public void SetOnHit(System.Action<EnemyProjectile, bool> hitCallback)
    {
        isHit = false;
        onHit = hitCallback;

    }

    void OnTriggerEnter(Collider other)
    {
        if (onHit == null)
            return;
        if (isHit)
            return;

        if (other.gameObject.name == "AttackZone")
        {
            isHit = true;
            onHit(this, true);
        }
        else if (other.gameObject.name == "WallAttackZone")
        {
            isHit = true;
            onHit(this, false);
        }
    }
}
