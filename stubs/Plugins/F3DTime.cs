// Stand-in for F3DTime of FORGE3D (asset-store plugin): timers firing a callback every `rate` seconds (forever or `count` times), driven by this behaviour's Update; one in the scene, reached as F3DTime.time.
using System;
using System.Collections.Generic;
using UnityEngine;

public class F3DTime : MonoBehaviour
{
	public static F3DTime time;

	class Timer
	{
		public int Id, Count;
		public float Rate, Elapsed;
		public Action Callback;
	}

	readonly List<Timer> timers = new List<Timer>();
	int lastId;

	void Awake()
	{
		time = this;
	}

	// Ids start at 1: callers keep 0 for "no timer" until they add one.
	public int AddTimer(float rate, Action callback)
	{
		return AddTimer(rate, 0, callback);
	}

	// count 0: repeat until removed.
	public int AddTimer(float rate, int count, Action callback)
	{
		timers.Add(new Timer { Id = ++lastId, Rate = rate, Count = count, Callback = callback });
		return lastId;
	}

	public void RemoveTimer(int id)
	{
		timers.RemoveAll(t => t.Id == id);
	}

	void Update()
	{
		foreach (Timer t in timers.ToArray())
		{
			if (!timers.Contains(t))
				continue;	// removed by an earlier callback this frame
			t.Elapsed += Time.deltaTime;
			if (t.Elapsed < t.Rate)
				continue;
			t.Elapsed -= t.Rate;
			if (t.Count > 0 && --t.Count == 0)
				timers.Remove(t);
			t.Callback();
		}
	}
}
