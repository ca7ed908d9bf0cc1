/*
 * Mortar turret that lobs each shot on an arc that rises and then falls to a fixed ground height,
 * where it splashes damage over an area. OnEnable sets global gravity and works out the shared
 * flight time and upward speed. Fire turns the turret and calls SpawnProjectile, which picks
 * horizontal speeds so the shot covers the distance in that flight time. OnHit damages the direct
 * target and every other enemy within the explosion radius, then returns the projectile to the
 * pool.
 */
using UnityEngine;

public class Mortar : Turret
{
    public Animator FireAnim;

    public float vY;
    public float totalT;
    public float MaxHeight = 0.5f;
    public float GroundY = 0.7f;

    protected override void OnEnable()
    {
        // Physics.gravity is global, so this changes gravity for every rigidbody in the scene, not
        // just this turret's shots.
        Physics.gravity = new Vector3(0, -20f, 0);
        // t1 is the time to fall MaxHeight, and t2 is the time to fall from the top of the arc to
        // GroundY. For example, with MaxHeight 0.5, gravity 20 and a spawn height of 1.2, t1 is
        // about 0.224, vY about 2.24 and t2 about 0.316, so totalT is about 0.54.
        float t1 = Mathf.Sqrt(2 * MaxHeight / Mathf.Abs(Physics.gravity.y));
        float t2 = Mathf.Sqrt(2 * (SpawnPoint.position.y + MaxHeight - GroundY) / Mathf.Abs(Physics.gravity.y));
        vY = MaxHeight / t1;
        totalT = t1 + t2;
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
        // Flattening the point to the rotating part's own height limits LookAt to a yaw turn.
        firePoint = new Vector3(firePoint.x, RotatePart.position.y, firePoint.z);
        RotatePart.LookAt(firePoint);
        FireAnim.SetBool("Fire", true);
        SpawnProjectile(point);
    }

    void SpawnProjectile(Vector3 point)
    {
        Vector3 firePoint = ClampFirePoint(point);
        float vX = (firePoint.x - SpawnPoint.position.x) / totalT;
        // The z speed is always zero or negative, whichever side of the spawn point the target
        // lies on.
        float vZ = -Mathf.Abs(firePoint.z - SpawnPoint.position.z) / totalT;

        Vector3 veclocity = new Vector3(vX, vY, vZ);
        SpawnSpawnEffect(SpawnPoint.position + veclocity.normalized, SpawnPoint);

        SpawnOneProjectile(veclocity);
    }

    void SpawnOneProjectile(Vector3 veclocity)
    {
        var projInstance = TurretManager.SpawnProjectile(Projectile, SpawnPoint.position, Quaternion.identity);
        if (projInstance == null)
            return;
        projInstance.position = SpawnPoint.position;
        projInstance.LookAt(new Vector3(SpawnPoint.position.x, SpawnPoint.position.y, SpawnPoint.position.z - 0.5f));
        projInstance.GetComponent<TurretProjectile>().SetOnHit(OnHit);
        projInstance.GetComponent<Rigidbody>().velocity = veclocity;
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
}
