using UnityEngine;
using System.Collections;
using PathologicalGames;

public class AudioManager : MonoBehaviour
{
	private static AudioManager instance;

	public static AudioManager Instance { get { return instance; } }

	// its own sounds: button click, boss appearing, enemy flash (teleport), coin collect
	public AudioSource Click;
	public AudioSource BossApear;
	public AudioSource FlashSound;
	public AudioSource CoinCollect;

	void Awake()
	{
		instance = this;
	}

	// plays a copy of src from the "Audio" pool; the copy goes back when its clip ends (a looping one when despawned)
	public static AudioSource SpawnFx(AudioSource src)
	{
		if (instance == null)
			return null;

		if (src == null || Settings.IsMute())
			return null;

		AudioSource fx = PoolManager.Pools[PoolConst.AUDIO].Spawn(src.transform).GetComponent<AudioSource>();
		fx.Play();
		instance.StartCoroutine(instance.DespawnWhenDone(fx));
		return fx;
	}

	public static void Despawn(AudioSource fx)
	{
		if (instance == null)
			return;

		if (fx == null)
			return;

		SpawnPool pool = PoolManager.Pools[PoolConst.AUDIO];
		if (!pool.IsSpawned(fx.transform))
			return;

		fx.Stop();
		pool.Despawn(fx.transform);
	}

	IEnumerator DespawnWhenDone(AudioSource fx)
	{
		do
		{
			yield return null;
		}
		while (fx.isPlaying);

		Despawn(fx);
	}

	public static void SpawnClick()
	{
		if (instance == null)
			return;

		SpawnFx(instance.Click);
	}

	public static void SpawnBossApear()
	{
		if (instance == null)
			return;

		SpawnFx(instance.BossApear);
	}

	public static void SpawnFlashSound()
	{
		if (instance == null)
			return;

		SpawnFx(instance.FlashSound);
	}

	public static void SpawnCoinCollect()
	{
		if (instance == null)
			return;

		SpawnFx(instance.CoinCollect);
	}
}
