/*
 * Spawns screen-space HUD elements from a shared pool and points each one's UIFollowTarget at a
 * world target, with the game and UI cameras. AssignHud returns a HUD that the caller later passes
 * to DespawnHud, while damage numbers despawn themselves after 1.5 seconds.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PathologicalGames;
using UnityEngine;

public class HudManager : MonoBehaviour
{
    private static HudManager instance;
    public static HudManager Instance { get { return instance; } }

    public Camera GameCamera;
    public Camera UICamera;

    public Transform BossHudTemplate;
    public Transform DamageEffect;
    public Transform WallHp;

    private SpawnPool hudPool;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // hudPool stays null until Start runs, so spawning before then fails.
        hudPool = PoolManager.Pools[PoolConst.HUD];
    }

    public static Transform AssignHud(Transform prefab, Transform target)
    {
        if (instance == null)
            return null;
        var hud = instance.hudPool.Spawn(prefab);
        hud.localScale = Vector3.one;
        hud.localPosition = Vector3.zero;
        hud.GetComponent<UIFollowTarget>().Target = target;
        hud.GetComponent<UIFollowTarget>().gameCam = instance.GameCamera;
        hud.GetComponent<UIFollowTarget>().uiCam = instance.UICamera;
        return hud;
    }

    public static void ShowDamageEffect(Transform target, int damage, bool critical)
    {
        var hud = instance.hudPool.Spawn(instance.DamageEffect);
        // Critical hits show at 1.5 times scale in yellow, normal hits at unit scale in red;
        // randomX gets a random value from 0 to 0.5 for each number.
        hud.localScale = !critical ? Vector3.one : new Vector3(1.5f, 1.5f, 1.5f);
        hud.GetComponentInChildren<UnityEngine.UI.Text>().color = critical ? Color.yellow : Color.red;
        hud.localPosition = Vector3.zero;
        hud.GetComponent<UIFollowTarget>().Target = target;
        hud.GetComponent<UIFollowTarget>().gameCam = instance.GameCamera;
        hud.GetComponent<UIFollowTarget>().uiCam = instance.UICamera;
        hud.GetComponent<UIFollowTarget>().randomX = UnityEngine.Random.Range(0.0f, 0.5f);
        hud.GetComponentInChildren<UnityEngine.UI.Text>().text = damage.ToString();
        instance.StartCoroutine(instance.ScheduleDespawn(hud, 1.5f));
    }

    public static void DespawnHud(Transform hud)
    {
        if (instance == null)
            return;
        // A HUD that the pool no longer has spawned, e.g. one already despawned, is ignored
        // instead of despawned again.
        if (!instance.hudPool.IsSpawned(hud))
            return;
        instance.hudPool.Despawn(hud);
    }

    IEnumerator ScheduleDespawn(Transform hud, float duration)
    {
        yield return new WaitForSeconds(duration);
        DespawnHud(hud);
    } 
}
