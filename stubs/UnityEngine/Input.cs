// Stand-in for the Unity engine (UnityEngine): Input (touches and key releases fed by the player through SimulateTouch/SimulateKeyUp)
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	/// <summary>
	/// Only these two key codes exist here, while Unity's KeyCode covers every key and mouse
	/// button.
	/// </summary>
	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		class Held { public Touch touch; public float hold, elapsed; public bool fresh = true; }

		static readonly List<Held> held = new List<Held>();
		static Touch[] current = new Touch[0];
		static HashSet<string> keysUp = new HashSet<string>(), nextKeysUp = new HashSet<string>();
		static int nextFinger;

		public static bool simulateMouseWithTouches = true;
		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static Touch GetTouch(int index) { return current[index]; }

		/// <summary>
		/// A key name that is not known gives false here, while Unity throws an ArgumentException
		/// for it.
		/// </summary>
		public static bool GetKeyUp(string name) { return keysUp.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key.ToString().ToLowerInvariant()); }

		// Stand-in: a finger down at screenPos on the next frame (Began), Stationary while held, Ended on the last frame.
		public static void SimulateTouch(Vector2 screenPos, float holdSeconds)
		{
			held.Add(new Held { touch = new Touch { fingerId = nextFinger++, position = screenPos, tapCount = 1 }, hold = holdSeconds });
		}

		// Stand-in: GetKeyUp(key) is true during the next frame only.
		public static void SimulateKeyUp(string key) { nextKeysUp.Add(key.ToLowerInvariant()); }

		internal static void NextFrame(float dt)
		{
			held.RemoveAll(h => h.touch.phase == TouchPhase.Ended && !h.fresh);
			foreach (var h in held)
			{
				var t = h.touch;
				t.deltaTime = dt;
				if (h.fresh) { h.fresh = false; t.phase = TouchPhase.Began; }
				else
				{
					h.elapsed += dt;
					t.phase = h.elapsed >= h.hold - 1e-5f ? TouchPhase.Ended : TouchPhase.Stationary;
				}
				h.touch = t;
			}
			current = held.Select(h => h.touch).ToArray();
			keysUp = nextKeysUp;
			nextKeysUp = new HashSet<string>();
		}

		internal static void Clear()
		{
			held.Clear();
			current = new Touch[0];
			keysUp.Clear();
			nextKeysUp.Clear();
			nextFinger = 0;
			simulateMouseWithTouches = true;
		}
	}
}
