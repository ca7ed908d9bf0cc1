// Stand-in for the Unity engine (UnityEngine): Animator as a plain state machine (states with clip length and events, parameters)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string stateName;
		public bool IsName(string name) { return stateName == name; }
	}

	public class Animator : Behaviour
	{
		[Serializable]
		internal class State
		{
			public string name;
			public float length;
			public List<AnimEvent> events = new List<AnimEvent>();
		}

		[Serializable]
		internal class AnimEvent
		{
			public float time;
			public string function;
		}

		internal static readonly List<Animator> all = new List<Animator>();
		internal List<State> states = new List<State>();
		internal int current;
		internal float stateTime;
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		internal override void OnAttached() { all.Add(this); }
		internal override void OnDetached() { all.Remove(this); }
		// Unity rebinds an animator when its object becomes active again: back to the default state.
		internal override void OnActivated() { current = 0; stateTime = 0f; }

		// Stand-in: the controller's states (the first added is the default state) and the clips' events.
		public void AddState(string name, float length) { states.Add(new State { name = name, length = length }); }
		public void AddEvent(string state, float time, string function)
		{
			var s = states.Find(x => x.name == state);
			if (s == null) throw new ArgumentException("Animator has no state " + state);
			s.events.Add(new AnimEvent { time = time, function = function });
		}

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
			if (!value) return;
			int index = states.FindIndex(s => s.name == name);
			if (index >= 0 && index != current) { current = index; stateTime = 0f; }
		}
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; floats.TryGetValue(name, out v); return v; }
		public void SetInteger(string name, int value) { ints[name] = value; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (states.Count == 0) return new AnimatorStateInfo();
			return new AnimatorStateInfo { stateName = states[current].name };
		}

		internal static void UpdateAll(float dt)
		{
			foreach (var a in all.ToArray())
				if (a.enabledField && !a.destroyed && a.gameObject.activeInHierarchy && a.states.Count > 0) a.Advance(dt);
		}

		// Events between the old and the new clip time fire; at the clip's end the default state loops, others return to it.
		void Advance(float dt)
		{
			State s = states[current];
			float from = stateTime, to = stateTime + dt;
			bool ends = to >= s.length;
			foreach (var e in s.events.ToArray())
				if (e.time >= from && (e.time < to || (ends && e.time <= s.length)))
				{
					if (!Engine.Message(gameObject, e.function, null))
						Debug.LogError("AnimationEvent '" + e.function + "' on animation '" + s.name + "' has no receiver!");
					if (destroyed || states[current] != s || stateTime != from) return;
				}
			if (!ends) { stateTime = to; return; }
			current = 0;
			stateTime = s == states[0] && s.length > 0f ? to - s.length : 0f;
		}
	}
}
