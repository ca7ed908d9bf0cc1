/*
 * Spawns and despawns enemies, enemy projectiles and projectile hit effects through three pools,
 * exposing static calls over one instance set in Awake. The pools are looked up in Start, so the
 * static calls rely on that having run; before Awake they return null or do nothing. An enemy is
 * built from EnemyData: the model number picks the prefab and the type picks a colour child. The
 * data also sets the scale and is handed to EnemyVital.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class EnemyManager : MonoBehaviour
{
    private static EnemyManager instance;

    public static EnemyManager Instance
    {
        get { return EnemyManager.instance; }
    }

    public Transform[] Enemies;
    public Transform[] EnemyProjectiles;
    public Transform[] EnemyProjectilesHit;

    private SpawnPool enemyPool;
    private SpawnPool enemyProjectilePool;
    private SpawnPool enemyProjectileHitPool;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        enemyPool = PoolManager.Pools[PoolConst.ENEMY];
        enemyProjectilePool = PoolManager.Pools[PoolConst.ENEMYPROJECTILE];
        enemyProjectileHitPool = PoolManager.Pools[PoolConst.ENEMYPROJECTILEHIT];
    }

    public static Transform SpawnEnemy(string id)
    {
        if (instance == null)
            return null;

        return instance.SpawnEnemyFromPool(id);
    }

    public static Transform SpawnTutorialEnemy(string id)
    {
        if (instance == null)
            return null;

        return instance.SpawnEnemyFromPool(TutorialManager.GetEnemyDataById(id));
    }


    /// <summary>
    /// IsSpawned guards against despawning a transform the pool does not currently hold, such as
    /// one already despawned.
    /// </summary>
    public static void DespawnEnemy(Transform enemy)
    {
        if (instance == null)
            return;

        if (instance.enemyPool.IsSpawned(enemy))
        {
            instance.enemyPool.Despawn(enemy);
        }
    }

    public static Transform SpawnEnemyProjectile(int index)
    {
        if (instance == null)
            return null;


        return instance.SpawnEnemyProjectileFromPool(index);
    }

    public static void DespawnEnemyProjectile(Transform projectile)
    {
        if (instance == null)
            return;

        if (instance.enemyProjectilePool.IsSpawned(projectile))
        {
            instance.enemyProjectilePool.Despawn(projectile);
        }
    }

    /// <summary>
    /// Plays the hit effect at the projectile's position and scale, then returns the projectile to
    /// its pool.
    /// </summary>
    public static void SpawnProjectileHit(int index, Transform projectile)
    {
        if (instance == null)
            return;

        instance.SpawnProjectileHitFromPool(index, projectile.position, projectile.localScale);
        EnemyManager.DespawnEnemyProjectile(projectile);
    }

    /// <summary>
    /// Despawns on the next frame, clearing both the hit effects and any projectiles still in
    /// flight.
    /// </summary>
    public static void DespawnAllProjectileHits()
    {
        if (instance == null)
            return;

        instance.StartCoroutine(instance.DelayDespawn());
    }

    /// <summary>
    /// An index past the end of the prefab array yields null, which RangeAttackFire treats as
    /// nothing to fire.
    /// </summary>
    private Transform SpawnEnemyProjectileFromPool(int index)
    {
        if (index > EnemyProjectiles.Length - 1)
            return null;

        return enemyProjectilePool.Spawn(EnemyProjectiles[index]);
    }

    private void SpawnProjectileHitFromPool(int index, Vector3 pos, Vector3 scale)
    {
        if (index > EnemyProjectilesHit.Length - 1)
            return;

        Transform hit = enemyProjectileHitPool.Spawn(EnemyProjectilesHit[index]);
        hit.position = pos;
        hit.localScale = scale;

        // The hit effect returns to its pool one second after spawning.
        enemyProjectileHitPool.Despawn(hit, 1f);
    }


    private Transform SpawnEnemyFromPool(string id)
    {
        EnemyData data = EnemyData.GetDataById(id);
        return SpawnEnemyFromPool(data);
    }

    /// <summary>
    /// data.Model indexes Enemies; with three prefabs, Model 3 returns null.
    /// </summary>
    private Transform SpawnEnemyFromPool(EnemyData data)
    {
        int index = data.Model;

        if (index > Enemies.Length - 1)
            return null;

        Transform enemy = enemyPool.Spawn(Enemies[index]);

        SetColor(enemy, (EnemyType)data.Type);


        enemy.localScale = new Vector3(data.Scale, data.Scale, data.Scale);
        enemy.GetComponent<EnemyVital>().SetData(data);

        return enemy;
    }

    /// <summary>
    /// Needs children named Red, Blue and Green. All three are hidden and at most the one matching
    /// the type is shown, so a reused enemy loses its previous colour.
    /// </summary>
    private void SetColor(Transform tr, EnemyType type)
    {
        tr.Find("Red").gameObject.SetActive(false);
        tr.Find("Blue").gameObject.SetActive(false);
        tr.Find("Green").gameObject.SetActive(false);

        if (type == EnemyType.Red)
        {
            tr.Find("Red").gameObject.SetActive(true);
        }

        if (type == EnemyType.Blue)
        {
            tr.Find("Blue").gameObject.SetActive(true);
        }

        if (type == EnemyType.Green)
        {
            tr.Find("Green").gameObject.SetActive(true);
        }
    }

    IEnumerator DelayDespawn()
    {
        yield return null;
        enemyProjectileHitPool.DespawnAll();
        enemyProjectilePool.DespawnAll();
    }
}
