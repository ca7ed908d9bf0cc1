/*
 * Rocket turret whose homing projectiles each get a target from GetClosestTarget and steer toward
 * it through TrackTarget. Fire starts the animation and the SpawnProjectile coroutine. That
 * coroutine launches rockets 0.1 s apart: one below level 2, four when the level is exactly 3, and
 * two at other levels of 2 or more. Each rocket comes from its own SpawnPoints entry, and the
 * matching ProjectileIndicator is hidden and shown again 0.2 s later. The targeted list makes
 * later rockets prefer enemies that have not been chosen yet. OnHit splash-damages enemies within
 * the explosion radius.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rocket2 : Turret
{
    public Animator FireAnim;

    public Transform[] SpawnPoints;

    public Transform[] ProjectileIndicator;
     
    public float vY;
    public float totalT;
    public float GroundY = 0.7f;

    protected override void OnEnable()
    {
        Physics.gravity = new Vector3(0, -20f, 0);
        float t2 = Mathf.Sqrt(2 * (SpawnPoint.position.y - GroundY) / Mathf.Abs(Physics.gravity.y));
        vY = 0;
        totalT = t2;
    }

    void LateUpdate()
    {
        if (FireAnim.GetCurrentAnimatorStateInfo(0).IsName("Fire"))
        {
            FireAnim.SetBool("Fire", false);
        }
    }

    protected override void Fire(Vector3 point)
    {
        OnBeginFire();
        FireAnim.SetBool("Fire", true);
        StartCoroutine(SpawnProjectile(point));
    }

    IEnumerator ShowProjectileIndicator(Transform indicator)
    {
        // The delay keeps the indicator hidden briefly after each launch; it reappears facing yaw
        // 180.
        yield return new WaitForSeconds(0.2f);
        indicator.rotation = Quaternion.Euler( new Vector3(0, 180f, 0));
        indicator.gameObject.SetActive(true);
    }
    
    IEnumerator SpawnProjectile(Vector3 point)
    {
        var targeted = new List<EnemyController>();
        // A null target, when no enemies exist, is still passed on; TrackTarget then heads for a
        // random spawn point.
        var target = GetClosestTarget(targeted);
        targeted.Add(target);

        ProjectileIndicator[0].gameObject.SetActive(false);
        StartCoroutine(ShowProjectileIndicator(ProjectileIndicator[0]));
        SpawnOneProjectile(point, target, SpawnPoints[0]);
        if (vital.Level >= 2)
        {
            yield return new WaitForSeconds(0.1f);
            var target1 = GetClosestTarget(targeted);
            if (!targeted.Contains(target1))
                targeted.Add(target1);
            ProjectileIndicator[1].gameObject.SetActive(false);
            StartCoroutine(ShowProjectileIndicator(ProjectileIndicator[1]));
            SpawnOneProjectile(point, target1, SpawnPoints[1]);
            
            if (vital.Level == 3)
            {
                yield return new WaitForSeconds(0.1f);
                var target2 = GetClosestTarget(targeted);
                if (!targeted.Contains(target2))
                    targeted.Add(target2);
                ProjectileIndicator[2].gameObject.SetActive(false);
                StartCoroutine(ShowProjectileIndicator(ProjectileIndicator[2]));
                SpawnOneProjectile(point, target2, SpawnPoints[2]);

                yield return new WaitForSeconds(0.1f);
                // The fourth target is not added to targeted, because the coroutine ends right
                // after this and nothing reads the list again.
                var target3 = GetClosestTarget(targeted);
                ProjectileIndicator[3].gameObject.SetActive(false);
                StartCoroutine(ShowProjectileIndicator(ProjectileIndicator[3]));
                SpawnOneProjectile(point, target3, SpawnPoints[3]);
            }
        }
    }

    void SpawnOneProjectile(Vector3 point, EnemyController target, Transform spawnPoint)
    {
        var projInstance = TurretManager.SpawnProjectile(Projectile, spawnPoint.position, Quaternion.identity);
        if (projInstance == null)
            return;
        projInstance.position = spawnPoint.position;
        // Rockets start facing yaw −180, and TrackTarget then turns them toward the target.
        projInstance.rotation = Quaternion.Euler(new Vector3(0, -180f, 0));
        projInstance.GetComponent<TurretProjectile>().SetOnHit(OnHit);
        projInstance.GetComponent<TrackTarget>().SetTarget(target);
        SpawnSpawnEffect(spawnPoint.position + new Vector3(0, 0, -1), spawnPoint);
        AudioManager.SpawnFx(SpawnAudio);
    }

    void OnHit(TurretProjectile proj, bool ground, EnemyController ec)
    {
        Vector3 pos = new Vector3(proj.transform.position.x, 0.7f, proj.transform.position.z);
        SpawnHitGroundEffect(pos, Quaternion.identity);
        // ec is excluded in the loop below, so a directly hit enemy is damaged only once.
        var colliders = Physics.OverlapSphere(pos, vital.ExplosionRadius, LayerMask.GetMask("Enemy"));
        if (ec != null)
        {
            ec.OnHit(vital, true);
        }
        for (int i = 0; i < colliders.Length; i++)
        {
            var enemyController = colliders[i].gameObject.GetComponent<EnemyController>();
            if (enemyController != null && enemyController != ec)
            {
                enemyController.OnHit(vital, true);
            }
        }
        TurretManager.DespawnProjectile(proj.transform);
    }
    
    EnemyController GetClosestTarget(List<EnemyController> targeted)
    {
        // Enemies already targeted are removed first. If that leaves none, the choice falls back
        // to the already-targeted ones, so a repeat target is picked only when every enemy has
        // already been chosen.
        List<EnemyController> allSpawnedEnemies = new List<EnemyController>(GameManager.GetAllSpawnedEnemies());
        for (int i = 0; i < targeted.Count; ++i)
        {
            allSpawnedEnemies.Remove(targeted[i]);
        }
        if (allSpawnedEnemies.Count == 0)
            allSpawnedEnemies = new List<EnemyController>(targeted);
        if(allSpawnedEnemies.Count == 0)
            return null;
        // The pick is the enemy with the largest z position. Null entries are skipped, and if
        // every entry is null the result is null.
        var maxPosZ = -9999f;
        EnemyController ret = null;
        for (int i = 0; i < allSpawnedEnemies.Count; ++i)
        {
            if (allSpawnedEnemies[i] == null)
                continue;
            var posZ = allSpawnedEnemies[i].transform.position.z;
            if (posZ > maxPosZ)
            {
                ret = allSpawnedEnemies[i];
                maxPosZ = posZ;
            }
        }
        return ret;
    }
}
