/*
 * Rocket turret that fires a salvo of projectiles launched horizontally, each falling under
 * gravity onto its own point along a line in x. OnEnable sets global gravity and the flight time
 * needed to drop from the spawn height to GroundY. Fire turns and animates the turret, then starts
 * the SpawnProjectile coroutine. That coroutine gets the salvo points from GetFirePoints and
 * launches one projectile per point, 0.1 s apart, each from the matching SpawnPoints entry. OnHit
 * splash-damages enemies within the explosion radius.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rocket1 : Turret
{
    public Animator FireAnim;

    public Transform[] SpawnPoints;

    public float vY;
    public float totalT;
    public float GroundY = 0.7f;

    protected override void OnEnable()
    {
        Physics.gravity = new Vector3(0, -20f, 0);
        // With zero upward speed, the flight time is just the fall time. For example, a spawn
        // height of 1.7 with GroundY 0.7 and gravity 20 gives sqrt(0.1), about 0.316 s.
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
        Vector3 firePoint = ClampFirePoint(point);
        firePoint = new Vector3(firePoint.x, RotatePart.position.y, firePoint.z);
        RotatePart.LookAt(firePoint);
        FireAnim.SetBool("Fire", true);
        StartCoroutine(SpawnProjectile(point));
    }
    
    IEnumerator SpawnProjectile(Vector3 point)
    {
        Vector3 firePoint = ClampFirePoint(point);
        var firePoints = GetFirePoints(firePoint);
        // Point i is fired from SpawnPoints[i], so the array needs at least as many entries as
        // GetFirePoints returns: two below level 3 and four at level 3.
        for(int i=0; i<firePoints.Count; ++i)
        {
            float vX = (firePoints[i].x - SpawnPoints[i].position.x) / totalT;
            float vZ = -Mathf.Abs(firePoints[i].z - SpawnPoints[i].position.z) / totalT;

            Vector3 veclocity = new Vector3(vX, vY, vZ);
            SpawnSpawnEffect(SpawnPoints[i].position + veclocity.normalized, SpawnPoints[i]);
            SpawnOneProjectile(veclocity, SpawnPoints[i]);
            yield return new WaitForSeconds(0.1f);
        }
    }

    void SpawnOneProjectile(Vector3 veclocity, Transform spawnPoint)
    {
        var projInstance = TurretManager.SpawnProjectile(Projectile, spawnPoint.position, Quaternion.identity);
        if (projInstance == null)
            return;
        projInstance.position = spawnPoint.position;
        projInstance.GetComponent<TurretProjectile>().SetOnHit(OnHit);
        projInstance.GetComponent<Rigidbody>().velocity = veclocity;
        AudioManager.SpawnFx(SpawnAudio);
    }

    List<Vector3> GetFirePoints(Vector3 firePoint)
    {
        var ret = new List<Vector3>();
        ret.Add(firePoint);
        // Extra points step 2.5 units along x. They go toward +x when the target is left of 34.5
        // and toward −x otherwise.
        if(vital.Level < 3)
        {
            if(firePoint.x < 34.5f)
            {
                ret.Add(new Vector3(firePoint.x + 2.5f, firePoint.y, firePoint.z));
            }
            else
            {
                ret.Add(new Vector3(firePoint.x - 2.5f, firePoint.y, firePoint.z));
            }
            return ret;
        }
        //level = 3
        if (firePoint.x < 34.5f)
        {
            ret.Add(new Vector3(firePoint.x + 2.5f, firePoint.y, firePoint.z));
            ret.Add(new Vector3(firePoint.x + 5f, firePoint.y, firePoint.z));
            ret.Add(new Vector3(firePoint.x + 7.5f, firePoint.y, firePoint.z));
        }
        else
        {
            // Prior to Right
            ret.Add(new Vector3(firePoint.x - 2.5f, firePoint.y, firePoint.z));
            // At level 3 right of 34.5, points go toward −x. The checks at x−2.5 and x−5 switch
            // the remaining points to +x once that point falls below 34.5. So x=40 gives 40, 37.5,
            // 35, 32.5; x=38 gives 38, 35.5, 33, 40.5; and x=36 gives 36, 33.5, 38.5, 41.
            if (firePoint.x - 2.5f < 34.5)
            {
                ret.Add(new Vector3(firePoint.x + 2.5f, firePoint.y, firePoint.z));
                ret.Add(new Vector3(firePoint.x + 5f, firePoint.y, firePoint.z));
            }
            else
            {
                ret.Add(new Vector3(firePoint.x - 5f, firePoint.y, firePoint.z));
                if (firePoint.x - 5f < 34.5)
                {
                    ret.Add(new Vector3(firePoint.x + 2.5f, firePoint.y, firePoint.z));
                }
                else
                {
                    ret.Add(new Vector3(firePoint.x - 7.5f, firePoint.y, firePoint.z));
                }
            }
        }
        return ret;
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
}
