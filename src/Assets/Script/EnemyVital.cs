/*
 * Holds an enemy's combat stats, copied from EnemyData in SetData, and turns turret hits,
 * percentage hits and poison into HP loss. Every damage path ends in OnDamage, which calls OnDead
 * once HP is at or below zero and shows the damage number at the controller's HUD anchor. Buff
 * methods set speed and defence from the data values, so repeated slows or defence cuts replace
 * each other rather than stack. Speed changes are passed on to the EnemyController's animator.
 */
using UnityEngine;

public class EnemyVital : MonoBehaviour
{
    public float MaxHp;
    public float Hp;
    public float Atk;
    public float PhysicDef;
    public float MagicDef;
    public float Speed;
    public float AttackInterval;
    public EnemyType Type;
    public bool IsBoss;
    public bool IsSpeed;
    public float Scale;
    public int Model;
    public int ProjectileIndex;
    public bool IsStun;

    public System.Action OnDead;
    public EnemyData data;
    private EnemyController ec;

    void Awake()
    {
        ec = GetComponent<EnemyController>();
    }

    /// <summary>
    /// The physical and magic parts are computed separately against their own defence. For example,
    /// physic 30 against def 10 gives 20, and magic 5 against def 8 falls back to 1–3, for 21–23 in
    /// total. A survivor may then be moved by FlashLeft.
    /// </summary>
    public void OnHit(TurretVital turret)
    {
        float physicDamage = GetPhysicDamage(turret);
        float magicDamage = GetMagicDamage(turret);

        OnDamage(physicDamage + magicDamage);

        if (Hp > 0)
        {
            ec.FlashLeft();
        }
    }

    public void OnRealHit(TurretVital turret)
    {
        OnDamage(turret.RealAtk);

        if (Hp > 0)
        {
            ec.FlashLeft();
        }
    }

    public void OnHitPer01(float damage, bool showEffect, bool critical = false)
    {
        OnDamage(damage, showEffect, critical);

        if (Hp > 0)
        {
            ec.FlashLeft();
        }
    }

    public void OnHitPercentPer01(float percentage, bool showEffect)
    {
        OnDamage(MaxHp * percentage, showEffect);

        if (Hp > 0)
        {
            ec.FlashLeft();
        }
    }

    /// <summary>
    /// Non-positive damage becomes 0 during the first play and a random 1–3 otherwise. OnDead fires
    /// on every call that leaves Hp at or below zero; the controller's isDead check blocks later
    /// hits. The shown number rounds up, so 12.3 shows 13.
    /// </summary>
    public void OnDamage(float damage, bool showEffect = true, bool critical = false)
    {
        if (damage <= 0)
        {
            damage = DataManager.GetFirstPlay() ? 0 : Random.Range(1f, 3f);
        }

        Hp -= damage;

        if (Hp <= 0 && OnDead != null)
        {
            OnDead();
        }

        if (ec == null || ec.hud == null)
            return;

        if (showEffect)
        {
            HudManager.ShowDamageEffect(ec.hud, Mathf.CeilToInt(damage), critical);
        }
    }

    public void SetData(EnemyData enemyData)
    {
        data = enemyData;
        SetVital();
    }

    /// <summary>
    /// Integer Random.Range excludes the upper bound, so this gives 5, 6 or 7.
    /// </summary>
    public int GetDeadSpawnCoinCount()
    {
        return Random.Range(5, 8);
    }

    public int GetCoin()
    {
        return IsBoss ? GameManager.GetLevel().BossCoin : GameManager.GetLevel().EnemyCoin;
    }

    /// <summary>
    /// Always computed from the base speed, so a 0.3 slow on speed 2 gives 1.4 however many times
    /// it is applied.
    /// </summary>
    public void SpeedDown(float percentage)
    {
        Speed = data.Speed * (1 - percentage);
        ec.UpdateAnimatorSpeed();

    }

    public void SpeedNormal()
    {
        Speed = data.Speed;
        ec.UpdateAnimatorSpeed();
    }

    /// <summary>
    /// IsStun also pauses the attack loop and the teleports in EnemyController.
    /// </summary>
    public void Stun()
    {
        Speed = 0;
        ec.UpdateAnimatorSpeed();
        IsStun = true;
    }

    public void ResetStun()
    {
        Speed = data.Speed;
        ec.UpdateAnimatorSpeed();
        IsStun = false;
    }

    /// <summary>
    /// Can go below zero after an overkill hit.
    /// </summary>
    public float GetCurrentHpPercentage()
    {
        return Hp / MaxHp;
    }

    public void DefDown(float percentage)
    {
        PhysicDef = data.PhysicDef * (1 - percentage);
        MagicDef = data.MagicDef * (1 - percentage);
    }

    public void DefNormal()
    {
        PhysicDef = data.PhysicDef;
        MagicDef = data.MagicDef;
    }

    public void OnPoisonHit(float damage)
    {
        OnDamage(damage, true);
    }

    private float GetPhysicDamage(TurretVital turret)
    {
        if (turret.PhysicAtk <= 0)
            return 0;

        float damage = turret.PhysicAtk - PhysicDef;

        if (damage <= 0)
        {
            damage = DataManager.GetFirstPlay() ? 0 : Random.Range(1f, 3f);
        }

        return damage;
    }

    private float GetMagicDamage(TurretVital turret)
    {
        if (turret.MagicAtk <= 0)
            return 0;


        float damage = turret.MagicAtk - MagicDef;

        if (damage <= 0)
        {
            damage = DataManager.GetFirstPlay() ? 0 : Random.Range(1f, 3f);
        }


        return damage;
    }

    private void SetVital()
    {
        // Adds up to 20% random bonus HP: a data MaxHp of 100 gives 100 to 120.
        MaxHp = data.MaxHp + Random.Range(0f, 0.2f) * data.MaxHp;
        Hp = MaxHp;
        Atk = data.Atk;
        Speed = data.Speed;
        AttackInterval = data.AttackInterval;
        Type = (EnemyType)(data.Type);
        PhysicDef = data.PhysicDef;
        MagicDef = data.MagicDef;
        IsBoss = data.IsBoss;
        IsSpeed = data.IsSpeed;
        Model = data.Model;
        Scale = data.Scale;
    }
}
