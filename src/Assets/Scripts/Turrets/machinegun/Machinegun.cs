/*
 * Machine-gun turret that fires one straight projectile on each frame the player holds a touch
 * whose ray hits something in the turret manager's hit mask. Update turns each held touch into a
 * Fire call. Fire aims and starts the animation. SpawnProjectile launches a pooled projectile and
 * registers OnHit, which applies damage and returns the projectile to the pool. When the touch is
 * released, the animator's Fire flag is cleared first, and isFiring is cleared only after the
 * animator has left its Fire state.
 */
using UnityEngine;

public class Machinegun : Turret
{
    public Animator FireAnim;

    protected override void Update()
    {
        if (!GameManager.IsGamePlaying())
            return;
        if (isAttacking)
            return;
        Vector3 touchPosition = new Vector3();
        if (InputManager.GetTouchPosition(out touchPosition))
        {
            Ray ray = Camera.main.ScreenPointToRay(touchPosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100f, TurretManager.Instance.HitMask))
            {
                var enemyController = hit.collider.gameObject.GetComponent<EnemyController>();
                if (enemyController != null)
                {
                    // Enemies are aimed at their collider's bounds centre rather than at the
                    // surface point the ray touched, so shots go at the middle of the body.
                    Fire(hit.collider.bounds.center);
                }
                else
                {
                    Fire(hit.point);
                }
            }
        }
        else
        {
            // Release takes two steps over several frames. While the Fire state is still playing,
            // only the flag is dropped. isFiring is cleared on a later frame, once the state has
            // changed.
            if(FireAnim.GetCurrentAnimatorStateInfo(0).IsName("Fire"))
            {
                FireAnim.SetBool("Fire", false);
            }
            else
            {
                isFiring = false;
            }
        }
    }

    protected override void Fire(Vector3 point)
    {
        OnBeginFire();
        Rotate(point);
        FireAnim.SetBool("Fire", true);
        SpawnProjectile(point);
    }

    void SpawnProjectile(Vector3 endPoint)
    {
        Vector3 vel = SpawnPoint.forward * vital.ProjectileVelocity;
        var projInstance = TurretManager.SpawnProjectile(Projectile, SpawnPoint.position, Quaternion.identity);
        if (projInstance == null)
            return;
        projInstance.position = SpawnPoint.position;
        projInstance.rotation = Quaternion.LookRotation(SpawnPoint.forward);
        projInstance.GetComponent<TurretProjectile>().SetOnHit(OnHit);
        projInstance.GetComponent<Rigidbody>().velocity = vel;
        SpawnSpawnEffect(endPoint, SpawnPoint);
        AudioManager.SpawnFx(SpawnAudio);
    }

    void OnHit(TurretProjectile proj, bool ground, EnemyController ec)
    {
        Vector3 pos = new Vector3(proj.transform.position.x, ground ? 0.7f : proj.transform.position.y, proj.transform.position.z);
        SpawnHitGroundEffect(pos, Quaternion.identity);
        if (ec != null)
        {
            // The second argument is true on about half of the hits, chosen by a uniform roll.
            ec.OnHit(vital, Random.Range(0f, 1f) < 0.5f);
            ec.KnockBack(vital.KnockbackDistance);
        }
        TurretManager.DespawnProjectile(proj.transform);
    }
}
