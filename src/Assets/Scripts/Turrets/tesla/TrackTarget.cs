/*
 * Homing steering for a projectile. Each fixed step drives it forward at Speed, and each frame
 * turns it toward its target with a Slerp damped by Damping. SetTarget chooses the goal; with no
 * target, the projectile heads for a random spawn point at ground level.
 */
using UnityEngine;

public class TrackTarget : MonoBehaviour
{
    public EnemyController Target;
    public Vector3 TargetPos = Vector3.zero;

    public float Speed = 30f;
    public float Damping = 3f;

    Vector3 targetLastPos;
    bool isTargetDead;

    public void SetTarget(EnemyController target)
    {
        Target = target;
        if(target == null)
        {
            TargetPos = GameManager.GetRandomSpawnPoint();
            TargetPos = new Vector3(TargetPos.x, 0, TargetPos.z);
        }
        else
        {
            targetLastPos = new Vector3(target.transform.position.x, 0, target.transform.position.z);
        }
    }

    void FixedUpdate()
    {
        rigidbody.velocity = transform.forward * Speed;
        // Leaving the box of x 29.73 to 47.8 and z −4 to 20 ends the flight as a ground hit.
        if (transform.position.x < 29.73f || transform.position.x > 47.8f  || transform.position.z > 20f || transform.position.z < -4)
        {
            GetComponent<TurretProjectile>().InvokeOnHit(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!GameManager.IsGamePlaying())
            return;
        Vector3 targetPos;
        if (isTargetDead)
        {
            targetPos = targetLastPos;
        }
        else if(Target != null)
        {
            if (Target.IsDead)
            {
                // Once the target is dead, later frames steer at the last live position stored in
                // targetLastPos.
                isTargetDead = true;
            }
            else
            {
                // Aim points are flattened to y 0 and shifted along z by the enemy's GetDeltaPos.
                targetLastPos = new Vector3(Target.transform.position.x, 0, Target.transform.position.z + Target.GetDeltaPos());
            }
            targetPos = new Vector3(Target.transform.position.x, 0, Target.transform.position.z + Target.GetDeltaPos());
        }
        else
        {
            targetPos = TargetPos;
        }
        Quaternion lookRotation = Quaternion.LookRotation(targetPos - transform.position);

        transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * Damping);
    }
}
