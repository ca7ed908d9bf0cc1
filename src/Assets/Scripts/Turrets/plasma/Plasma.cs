/*
 * Plasma turret that keeps one continuous beam attached to its spawn point while a touch is held,
 * turning toward the touched point and damaging whichever enemy the beam reports. Update calls
 * Fire on each held frame, and calls EndFire on release or when the game is not playing. The
 * beam's onHit callback sets currentEc and restarts the Damage coroutine, which applies damage
 * every 0.1 s until currentEc changes or clears. nextFrameSnap is set on each target change and
 * makes the next Fire snap the rotation instead of easing it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Plasma : Turret
{
    public AudioSource Open;
    public AudioSource Loop;
    public AudioSource Close;
    /// <summary>
    /// Handle to the spawned looping sound, kept so EndFire can despawn it.
    /// </summary>
    AudioSource loop;

    Transform beam;
    EnemyController currentEc;
    bool nextFrameSnap;

    protected override void Update()
    {
        if (!GameManager.IsGamePlaying())
        {
            EndFire();
            return;
        }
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
            EndFire();
        }
    }

    void EndFire()
    {
        // With no live beam there is nothing to stop, so repeated calls while no touch is held do
        // nothing.
        if (beam == null)
            return;
        TurretManager.DespawnProjectile(beam);
        beam = null;
        currentEc = null;
        RotatePart.rotation = Quaternion.Euler(0, 180, 0);
        AudioManager.SpawnFx(Close);
        AudioManager.Despawn(loop);
    }

    protected override void Fire(Vector3 point)
    {
        Vector3 clampedFirePoint = ClampFirePoint(point);
        Quaternion wantedRotation = Quaternion.LookRotation((clampedFirePoint - rotatePointPos).normalized);
        // The first frame of a beam also starts the open sound and the looping sound. Later frames
        // turn with Slerp at a rate of deltaTime*5.
        if (beam == null || nextFrameSnap)
        {
            if(beam == null)
            {
                AudioManager.SpawnFx(Open);
                loop = AudioManager.SpawnFx(Loop);
            }
            RotatePart.rotation = wantedRotation;
            nextFrameSnap = false;
        }
        else
        {
            RotatePart.rotation = Quaternion.Slerp(RotatePart.rotation, wantedRotation, Time.deltaTime * 5f);
        }
        SpawnLaser();
    }

    void SpawnLaser()
    {
        if (beam != null)
            return;
        beam = TurretManager.SpawnProjectile(Projectile, SpawnPoint.position, Quaternion.identity, SpawnPoint);
        if (beam == null)
            return;
        beam.localRotation = Quaternion.identity;
        beam.GetComponent<Beam>().onHit = OnHit;
    }

    void OnHit(RaycastHit hit)
    {
        var ec = hit.collider.gameObject.GetComponent<EnemyController>();
        if ((currentEc == null && ec != null) || (currentEc != null && ec != null && currentEc != ec))
        {
            currentEc = ec;
            // The coroutine is started and stopped by name, so StopCoroutine with the same string
            // can end the running instance.
            StopCoroutine("Damage");
            StartCoroutine("Damage");
            nextFrameSnap = true;
        }
        else if (currentEc != null && ec == null)
        {
            currentEc = null;
            StopCoroutine("Damage");
            nextFrameSnap = true;
        }
    }

    IEnumerator Damage()
    {
        if (currentEc == null)
            yield break;
        var time = 0f;
        var nextShowEffecTime = -0.001f;
        currentEc.JustShowDamageEffect();
        while (true)
        {
            if (currentEc == null)
                break;
            // Within each second the effect flag is true on the ticks at 0, about 0.4 and about
            // 0.7 s, because the threshold steps up by a third starting from just below zero.
            var show = time >= nextShowEffecTime;
            if (show)
            {
                nextShowEffecTime += 1f / 3f;
            }
            currentEc.OnHitPercentPer01(vital.DamagePercentagePer01, show);
            currentEc.OnHitPer01(vital.DamagePer01, true, false);
            yield return new WaitForSeconds(0.1f);
            if (currentEc == null)
                break;
            time += 0.1f;
            if(time >= 1f)
            {
                time = 0f;
                nextShowEffecTime = -0.001f;
                currentEc.JustShowDamageEffect();
            }
        }
    }
}
