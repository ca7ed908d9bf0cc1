/*
 * Drives one pooled enemy: it walks along +z each frame, stops and attacks when its trigger enters
 * the base or wall attack zones, and walks again when it leaves them. Damage entry points pass the
 * hit to the EnemyVital on the same object and then refresh the HP bar on its EnemyHud. EnemyVital
 * calls back OnDead when HP reaches zero, which pays coins and hands the enemy back for despawn.
 * OnEnable resets state for reuse, and OnSpawn must run after it, because isReady gates both
 * movement and hits. Boss and speed enemies also teleport on timers.
 */
using UnityEngine;
using System.Collections;

public class EnemyController : MonoBehaviour
{
    /// <summary>
    /// Melee enemies react only to the near zones; any other type also engages from the far zones.
    /// </summary>
    public AttackType Type;
    /// <summary>
    /// Selects both the projectile prefab and its hit effect in EnemyManager's arrays; an index
    /// past the end makes RangeAttackFire spawn nothing.
    /// </summary>
    public int ProjectileIndex;

    public AudioSource HurtSound;
    public AudioSource AttackSound;
    public AudioSource EnrageSound;
    public AudioSource DeadSound;
    public ParticleSystem EnrageEffect;

    public Transform SpawnPoint;
    /// <summary>
    /// Anchor for the HUD and damage numbers; when null, AssignBossHud assigns no HUD and
    /// EnemyVital shows no damage numbers.
    /// </summary>
    public Transform hud;
    public EnemyHud enemyHud;

    public System.Action OnEnragedEnd;

    private EnemyVital vital;
    private Animator anim;
    private CapsuleCollider collider;
    private float runAnimSpeed;

    /// <summary>
    /// isAttacking blocks a new attack until ResetAttack clears it after AttackInterval; the two
    /// zone flags below are set on entering the base and wall zones, and each stops movement while
    /// true.
    /// </summary>
    private bool isAttacking;
    public bool enterAttackZone;
    public bool enterWallAttackZone;
    private bool isDead;
    /// <summary>
    /// False from OnEnable until OnSpawn finishes, so a recycled enemy neither moves nor takes hits
    /// before its HUD and animator speed are set.
    /// </summary>
    private bool isReady = false;

    public bool IsDead { get { return isDead; } }

    void Awake()
    {
        vital = GetComponent<EnemyVital>();
        // EnemyVital invokes this when Hp falls to zero or below.
        vital.OnDead = OnDead;

        anim = GetComponent<Animator>();
        collider = GetComponent<CapsuleCollider>();
    }

    /// <summary>
    /// Clears state left from the enemy's previous life in the pool: timers, animator flags, zone
    /// flags and the collider that OnDead disabled.
    /// </summary>
    void OnEnable()
    {
        // Stopping by name ends every coroutine of that name started with the string overload,
        // which is how Attack, Flash and SpeedFlash are started.
        StopCoroutine("Attack");
        StopCoroutine("Flash");
        StopCoroutine("SpeedFlash");

        anim.SetBool("Damage", false);
        anim.SetBool("Attack", false);
        anim.SetBool("Dead", false);
        anim.SetBool("Laughing", false);

        enterAttackZone = false;
        enterWallAttackZone = false;

        isAttacking = false;
        isDead = false;
        isReady = false;
        collider.enabled = true;

        // Kinematic, so the enemy moves only through the direct position writes in Update, the
        // teleports and KnockBack.
        rigidbody.isKinematic = true;
    }

    private void AssignBossHud()
    {
        if (hud == null)
            return;

        // Every enemy uses the boss HUD template; only bosses get the boss icon, the sound and the
        // panel notice.
        enemyHud = HudManager.AssignHud(HudManager.Instance.BossHudTemplate, hud).GetComponent<EnemyHud>();
        enemyHud.Reset();

        if (vital.IsBoss)
        {
            enemyHud.ShowBoss();

            AudioManager.SpawnBossApear();
            FightPanel.SpawnBossApear();
        }
    }

    /// <summary>
    /// Moves along +z by Speed per second; for example, Speed 1.5 with a 0.02 s frame adds 0.03.
    /// The enemy stays still while in either attack zone, while dead, before OnSpawn, outside
    /// active play, or while the animator is in its Idle state.
    /// </summary>
    void Update()
    {
        if (!GameManager.IsGamePlaying())
            return;

        if (!isReady)
            return;

        if (enterAttackZone || enterWallAttackZone || isDead)
            return;

        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            return;

        Vector3 pos = transform.position;
        pos.z += vital.Speed * Time.deltaTime;
        transform.position = pos;
    }

    /// <summary>
    /// Zones are recognised by GameObject name. The flags keep EngageAttack from running again for
    /// a zone already entered, but entering both zones calls it once for each.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (Type == AttackType.Melee)
        {
            if (other.gameObject.name == "AttackZone" && !enterAttackZone)
            {
                enterAttackZone = true;
                EngageAttack();
            }

            if (other.gameObject.name == "WallAttackZone" && !enterWallAttackZone)
            {
                enterWallAttackZone = true;
                EngageAttack();
            }
        }
        else
        {
            if (other.gameObject.name == "AttackZone" || other.gameObject.name == "FarAttackZone")
            {
                if (!enterAttackZone)
                {
                    enterAttackZone = true;
                    EngageAttack();
                }

            }
            if (other.gameObject.name == "WallAttackZone" || other.gameObject.name == "WallFarAttackZone")
            {
                if (!enterWallAttackZone)
                {
                    enterWallAttackZone = true;
                    EngageAttack();
                }
            }
        }
    }

    /// <summary>
    /// For ranged enemies, only leaving the far zones clears a flag; leaving the near zones changes
    /// nothing.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (Type == AttackType.Melee)
        {
            if (other.gameObject.name == "AttackZone")
            {
                enterAttackZone = false;
                ResumeMove();
            }

            if (other.gameObject.name == "WallAttackZone")
            {
                enterWallAttackZone = false;
                ResumeMove();
            }
        }
        else
        {
            if (other.gameObject.name == "FarAttackZone")
            {
                enterAttackZone = false;
                ResumeMove();
            }
            if (other.gameObject.name == "WallFarAttackZone")
            {
                enterWallAttackZone = false;
                ResumeMove();
            }
        }
    }

    /// <summary>
    /// Damage, Attack and Enraged are set true to start an animation and cleared here once the
    /// animator has entered that state, so each plays once instead of restarting while the bool
    /// stays on.
    /// </summary>
    void LateUpdate()
    {
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Damage"))
        {
            anim.SetBool("Damage", false);
        }

        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
        {
            anim.SetBool("Attack", false);
        }

        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Enraged"))
        {
            anim.SetBool("Enraged", false);
        }
    }

    /// <summary>
    /// How far Update moves the enemy this frame, using the same formula.
    /// </summary>
    public float GetDeltaPos()
    {
        return vital.Speed * Time.deltaTime;
    }

    /// <summary>
    /// Does nothing while still in the base zone, so leaving the wall zone alone does not restart
    /// walking there. Otherwise it stops the Attack loop and sets the animator speed, which stays 0
    /// while the wall flag is still set.
    /// </summary>
    private void ResumeMove()
    {
        if (enterAttackZone)
            return;
        StopCoroutine("Attack");
        UpdateAnimatorSpeed();
    }

    /// <summary>
    /// Animator Speed is 0 inside either zone and otherwise the scaled run speed; EnemyVital calls
    /// this after every change to Speed.
    /// </summary>
    public void UpdateAnimatorSpeed()
    {
        UpdateRunAnimSpeed();
        if (enterAttackZone || enterWallAttackZone)
        {
            anim.SetFloat("Speed", 0);
        }
        else
        {
            anim.SetFloat("Speed", runAnimSpeed);
        }
    }

    /// <summary>
    /// isReady is set last, so hits and movement begin only after the HUD, the animator speed and
    /// the position offset are in place.
    /// </summary>
    public void OnSpawn()
    {
        transform.SetLayerRecursive(LayerMask.NameToLayer("Enemy"));
        AssignBossHud();

        UpdateAnimatorSpeed();
        RandomPos();

        if (vital.IsBoss)
        {
            StartCoroutine("Flash");
        }

        if (vital.IsSpeed)
        {
            StartCoroutine("SpeedFlash");
        }

        isReady = true;
    }

    /// <summary>
    /// Shifts x by up to one unit either way, with a floor of 32.4; for example, x 32.8 with offset
    /// -0.7 gives 32.1, which is raised to 32.4.
    /// </summary>
    private void RandomPos()
    {
        float ranRange = Random.Range(-1.0f, 1.0f);

        float posX = transform.position.x + ranRange;

        if (posX < 32.4f)
        {
            posX = 32.4f;
        }

        transform.position = new Vector3(posX, transform.position.y, transform.position.z);
    }

    /// <summary>
    /// Every 5 to 8 seconds (4 plus 1 to 4), teleports the boss until it dies; a stunned boss skips
    /// that turn, but the loop continues.
    /// </summary>
    IEnumerator Flash()
    {
        while (true)
        {
            float interval = 4.0f + Random.Range(1f, 4f);

            yield return new WaitForSeconds(interval);

            if (IsDead)
                break;

            FlashPos();
        }
    }

    /// <summary>
    /// Same loop for speed enemies, every 3 to 6 seconds.
    /// </summary>
    IEnumerator SpeedFlash()
    {
        while (true)
        {
            float interval = 2.0f + Random.Range(1f, 4f);

            yield return new WaitForSeconds(interval);

            if (IsDead)
                break;

            SpeedFlashPos();
        }
    }

    /// <summary>
    /// Picks a random x from 33.05 to 44.2 and moves forward in z by a random part of the remaining
    /// distance to 18.08. That part is scaled by level: 0.333 up to level 60, 0.5 up to 120, and
    /// the full distance above that. For example, z 6.08 at level 50 allows up to 12 × 0.333 ≈ 4
    /// units. The flash effect plays at both the old and the new position.
    /// </summary>
    void SpeedFlashPos()
    {
        if (vital.IsStun)
        {
            return;
        }

        AudioManager.SpawnFlashSound();
        FxManager.SpawnFlashEffect(transform.position);

        float randomX = Random.Range(33.05f, 44.2f);

        float clapRate = 1;
        int currentLevel = GameManager.GetCurrentLevel();

        if (currentLevel <= 60)
        {
            clapRate = 0.333f;
        }


        if (currentLevel > 60 && currentLevel <= 120)
        {
            clapRate = 0.5f;
        }

        float clampZ = (18.08f - transform.position.z) * clapRate;
        float ranFlashZ = Random.Range(0f, clampZ);
        float resultZ = Mathf.Clamp(transform.position.z + ranFlashZ, -1.82f, 18.08f);

        transform.position = new Vector3(randomX, transform.position.y, resultZ);

        FxManager.SpawnFlashEffect(transform.position);
    }

    /// <summary>
    /// Boss version with a fixed quarter of the remaining distance: from z 2.08 it can advance up
    /// to 4 units.
    /// </summary>
    void FlashPos()
    {
        if (vital.IsStun)
        {
            return;
        }

        AudioManager.SpawnFlashSound();
        FxManager.SpawnFlashEffect(transform.position);

        float randomX = Random.Range(33.05f, 44.2f);
        float clampZ = (18.08f - transform.position.z) * 0.25f;
        float ranFlashZ = Random.Range(0f, clampZ);

        float resultZ = Mathf.Clamp(transform.position.z + ranFlashZ, -1.82f, 18.08f);

        transform.position = new Vector3(randomX, transform.position.y, resultZ);

        FxManager.SpawnFlashEffect(transform.position);
    }

    /// <summary>
    /// show false skips only the hurt sound and animation; damage and the HP bar still update.
    /// </summary>
    public void OnHit(TurretVital turret, bool show = true)
    {
        if (isDead || !isReady)
            return;

        if (show)
        {
            JustShowDamageEffect();
        }

        vital.OnHit(turret);
        enemyHud.UpdateHp(vital.GetCurrentHpPercentage());
    }

    /// <summary>
    /// EnemyVital calls this after a hit that leaves the enemy alive. About one call in five moves
    /// an ordinary enemy to a random x, keeping y and z. It never happens during the first play,
    /// and never for speed or boss enemies.
    /// </summary>
    public void FlashLeft()
    {

        if (Random.Range(0, 1f) > 0.2f)
            return;

        if (DataManager.GetFirstPlay())
            return;

        if (vital.IsSpeed || vital.IsBoss)
            return;

        AudioManager.SpawnFlashSound();
        FxManager.SpawnFlashEffect(transform.position);

        float randomX = Random.Range(33.05f, 44.2f);

        transform.position = new Vector3(randomX, transform.position.y, transform.position.z);

        FxManager.SpawnFlashEffect(transform.position);
    }

    public void OnRealHit(TurretVital turret)
    {
        if (isDead || !isReady)
            return;

        JustShowDamageEffect();
        vital.OnRealHit(turret);
        enemyHud.UpdateHp(vital.GetCurrentHpPercentage());
    }

    public void OnSkillHit(float damage)
    {
        if (isDead || !isReady)
            return;

        JustShowDamageEffect();
        vital.OnDamage(damage);
        enemyHud.UpdateHp(vital.GetCurrentHpPercentage());
    }

    /// <summary>
    /// Always plays the hurt sound; the hurt animation starts on about half the calls, and
    /// LateUpdate clears it.
    /// </summary>
    public void JustShowDamageEffect()
    {
        AudioManager.SpawnFx(HurtSound);

        if (Random.Range(0, 1f) >= 0.5f)
        {
            anim.SetBool("Damage", true);
        }
    }

    /// <summary>
    /// Unlike OnHit, these paths play no hurt sound or animation; showEffect only decides whether
    /// EnemyVital shows a damage number.
    /// </summary>
    public void OnHitPer01(float damage, bool showEffect, bool critical = false)
    {
        if (isDead || !isReady)
            return;

        vital.OnHitPer01(damage, showEffect, critical);
        enemyHud.UpdateHp(vital.GetCurrentHpPercentage());
    }

    public void OnHitPercentPer01(float percentage, bool showEffect)
    {
        if (isDead || !isReady)
            return;

        vital.OnHitPercentPer01(percentage, showEffect);
        enemyHud.UpdateHp(vital.GetCurrentHpPercentage());
    }

    public void OnPoisonHit(float damage)
    {
        if (isDead || !isReady)
            return;

        vital.OnPoisonHit(damage);
        enemyHud.UpdateHp(vital.GetCurrentHpPercentage());
    }

    /// <summary>
    /// Stops the run animation and starts the Attack loop by name, so ResumeMove and OnEnable can
    /// stop it.
    /// </summary>
    void EngageAttack()
    {
        anim.SetFloat("Speed", 0);
        StartCoroutine("Attack");
    }

    /// <summary>
    /// Runs until death. Each frame it waits while an attack is cooling down, the enemy is stunned
    /// or play is stopped. Otherwise it starts an attack, which sets isAttacking, so the next pass
    /// yields. Attacks therefore begin at most once every AttackInterval seconds.
    /// </summary>
    IEnumerator Attack()
    {
        while (true)
        {
            if (isDead)
                yield break;

            if (isAttacking || vital.IsStun || !GameManager.IsGamePlaying())
            {
                yield return null;
                continue;
            }

            AttackAction();
        }
    }

    void AttackAction()
    {
        isAttacking = true;
        StartCoroutine(ResetAttack());
        anim.SetBool("Attack", true);
    }

    /// <summary>
    /// The cooldown is counted in scaled time from when the attack starts.
    /// </summary>
    IEnumerator ResetAttack()
    {
        yield return new WaitForSeconds(vital.AttackInterval);

        isAttacking = false;
    }

    /// <summary>
    /// Marks the enemy dead first, so every hit entry point and coroutine loop stops. Disables the
    /// collider so no further zone triggers occur. Pays the level's coin reward with 5 to 7 coin
    /// effects half a unit above the enemy, then hands the enemy to GameManager and the HUD back to
    /// HudManager.
    /// </summary>
    void OnDead()
    {
        isDead = true;

        StartCoroutine(RemoveAllBuff());
        anim.SetBool("Dead", true);
        collider.enabled = false;

        DataManager.AddCoin(vital.GetCoin());
        FxManager.SpawnCoinCollect(vital.GetDeadSpawnCoinCount(), new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z));

        AudioManager.SpawnFx(DeadSound);
        AudioManager.SpawnCoinCollect();
        GameManager.DespawnEnemy(transform);

        if (enemyHud != null)
        {
            HudManager.DespawnHud(enemyHud.transform);
        }
    }

    /// <summary>
    /// Waits one frame, then calls RemoveBuff on every Buff component on the enemy.
    /// </summary>
    private IEnumerator RemoveAllBuff()
    {
        yield return null;

        Buff[] buffs = GetComponents<Buff>();

        foreach (Buff buff in buffs)
        {
            buff.RemoveBuff();
        }
    }

    private Color GetIndicatorColor(EnemyType type)
    {
        if (type == EnemyType.Red)
        {
            return new Color(255 / 255f, 210 / 255f, 189 / 255f, 120 / 255f);
        }

        return Color.white;
    }

    /// <summary>
    /// Damages the base, the wall or both, depending on which zone flags are set when it runs.
    /// </summary>
    public void MeleeAttackHit()
    {
        if (!GameManager.IsGamePlaying())
            return;

        AudioManager.SpawnFx(AttackSound);

        if (enterAttackZone)
        {
            GameManager.OnHit(vital.Atk);
        }

        if (enterWallAttackZone)
        {
            GameManager.OnWallHit(vital.Atk);
        }
    }

    /// <summary>
    /// With identity rotation, the projectile's forward is world +z, so it flies from SpawnPoint
    /// along the walking direction at 20 units per second. The callback applies this enemy's Atk
    /// when the projectile reaches a zone.
    /// </summary>
    public void RangeAttackFire()
    {
        if (!GameManager.IsGamePlaying())
            return;

        Transform projectile = EnemyManager.SpawnEnemyProjectile(ProjectileIndex);

        if (projectile == null)
            return;


        projectile.position = SpawnPoint.position;
        projectile.rotation = Quaternion.identity;
        projectile.GetComponent<Rigidbody>().velocity = projectile.forward * 20f;
        projectile.GetComponent<EnemyProjectile>().SetOnHit(OnProjectileHit);

    }

    /// <summary>
    /// hitBase comes from EnemyProjectile: true for the base zone, false for the wall zone.
    /// SpawnProjectileHit also despawns the projectile.
    /// </summary>
    void OnProjectileHit(EnemyProjectile proj, bool hitBase)
    {
        AudioManager.SpawnFx(AttackSound);

        if (hitBase)
        {
            GameManager.OnHit(vital.Atk);
        }
        else
        {
            GameManager.OnWallHit(vital.Atk);
        }

        EnemyManager.SpawnProjectileHit(ProjectileIndex, proj.transform);
    }

    public void Enrage()
    {
        anim.SetBool("Enraged", true);
    }

    public void EnragedSound()
    {
        AudioManager.SpawnFx(EnrageSound);
        FxManager.SpawnFx(EnrageEffect, transform.position, Quaternion.identity);
    }

    public void EnragedEnd()
    {
        if (OnEnragedEnd != null)
            OnEnragedEnd();
    }

    public void Laugh()
    {
        anim.SetBool("Laughing", true);
    }

    public void LaughStart()
    {
    }


    /// <summary>
    /// Waits one frame before refreshing the buff icons from the Buff components present then.
    /// </summary>
    public void UpdateBuffHud()
    {
        StartCoroutine(UpdateBuffHudDelay());
    }

    IEnumerator UpdateBuffHudDelay()
    {
        yield return null;
        enemyHud.UpdateBuff(GetComponents<Buff>());
    }

    public void HighLight(bool isHighlight)
    {
    }

    /// <summary>
    /// Clears the wall flag once the wall is gone; walking resumes only if the enemy is not also in
    /// the base zone.
    /// </summary>
    public void OnWallDestory()
    {
        enterWallAttackZone = false;
        ResumeMove();
    }

    /// <summary>
    /// Maps Speed to an animation speed clamped to 0..1: Speed 0.9 gives 0.6, and Speed 3 gives 1.
    /// </summary>
    private void UpdateRunAnimSpeed()
    {
        runAnimSpeed = Mathf.Clamp(vital.Speed / 1.5f, 0, 1f);
    }

    /// <summary>
    /// Pushes the enemy back along -z, against its walking direction, by dis units.
    /// </summary>
    public void KnockBack(float dis)
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - dis);
    }
}
