/*
 * Tesla turret that fires a one-shot beam and shocks enemies around its impact point. Fire calls
 * SpawnProjectile, which points a pooled beam at the clamped touch point and registers OnHit.
 * OnHit damages up to vital.MaxAffectEnemies enemies, counting the direct hit first, and gives
 * each one a chance to be stunned through StunEnemy.
 */
using UnityEngine;

public class Tesla : Turret
{
    protected override void Fire(Vector3 point)
    {
        OnBeginFire();
        SpawnProjectile(point);
    }

    void SpawnProjectile(Vector3 point)
    {
        var projInstance = TurretManager.SpawnProjectile(Projectile, SpawnPoint.position, Quaternion.identity);
        if (projInstance == null)
            return;
        Vector3 clampedFirePoint = ClampFirePoint(point);
        projInstance.LookAt(clampedFirePoint);
        projInstance.GetComponent<TurretProjectile>().enabled = true;
        projInstance.GetComponent<TurretProjectile>().SetOnHit(OnHit);
        AudioManager.SpawnFx(SpawnAudio);
    }

    void OnHit(TurretProjectile proj, bool ground, EnemyController ec)
    {
        // The impact point comes from the beam's rayImpact transform rather than from the
        // projectile's own position, and is placed at height 0.65.
        Vector3 pos = new Vector3(proj.GetComponent<OneShotBeam>().rayImpact.position.x, 0.65f,
            proj.GetComponent<OneShotBeam>().rayImpact.position.z);
        SpawnHitGroundEffect(pos, Quaternion.identity);
        int numHit = 0;
        var colliders = Physics.OverlapSphere(pos, vital.ExplosionRadius, LayerMask.GetMask("Enemy"));
        if (ec != null)
        {
            ec.OnHit(vital, true);
            StunEnemy(ec);
            numHit++;
        }
        for (int i = 0; i < colliders.Length; i++)
        {
            // The direct hit already counts toward the cap, so with MaxAffectEnemies 3 only two
            // more enemies in the sphere are hit.
            if(numHit >= vital.MaxAffectEnemies)
            {
                break;
            }
            var enemyController = colliders[i].gameObject.GetComponent<EnemyController>();
            if (enemyController != null && enemyController != ec)
            {
                enemyController.OnHit(vital, true);
                StunEnemy(enemyController);
                numHit++;
            }
        }
        TurretManager.DespawnProjectile(proj.transform);
    }

    void StunEnemy(EnemyController ec)
    {
        // A uniform roll above ShockRate skips the stun, so a ShockRate of 0.3 stuns about 30% of
        // hit enemies. An enemy that already has a Stun component is not given another.
        if (Random.Range(0f, 1f) > vital.ShockRate)
        {
            return;
        }
        var stunComponent = ec.GetComponent<Stun>();
        if (stunComponent == null)
        {
            ec.gameObject.AddComponent<Stun>().DelayBuff(vital.ShockDuration);
        }
    }
}
