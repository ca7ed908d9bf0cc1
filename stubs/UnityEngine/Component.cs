// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour (lifecycle, messages, coroutines)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		/// <summary>
		/// A destroyed component keeps its gameObject in this stub, so transform, tag and
		/// GetComponent still work on it; Unity throws MissingReferenceException for these.
		/// </summary>
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		internal override string GetName() { return gameObject != null ? gameObject.name : base.GetName(); }
		internal override void SetName(string value) { if (gameObject != null) gameObject.name = value; else base.SetName(value); }

		// Unity 4 shortcuts
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public bool CompareTag(string t) { return gameObject.tag == t; }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { gameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { gameObject.BroadcastMessage(methodName, value); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, value, options); }

		// Engine registries (cameras, colliders, animators, behaviours) hook here.
		internal virtual void OnAttached() { }
		internal virtual void OnDetached() { }
		// The object became active in the scene (after the MonoBehaviours' Awake/OnEnable of the same object).
		internal virtual void OnActivated() { }

		internal void DestroyComponentNow()
		{
			if (destroyed) return;
			if (this is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			if (this is MonoBehaviour mb)
			{
				if (mb.isOn) { mb.isOn = false; Engine.Call(mb, "OnDisable"); }
				mb.StopAllCoroutines();
				if (mb.awakened) Engine.Call(mb, "OnDestroy");
			}
			gameObject.components.Remove(this);
			destroyed = true;
			OnDetached();
		}
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool enabledField = true;

		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value) return;
				enabledField = value;
				if (this is MonoBehaviour mb && mb.awakened && gameObject.activeInHierarchy)
				{
					if (value) mb.Activate();
					else if (mb.isOn) { mb.isOn = false; Engine.Call(mb, "OnDisable"); }
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awakened, isOn, started;
		[NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal override void OnAttached() { Engine.behaviours.Add(this); }

		// Awake once, then OnEnable when enabled and active (Unity's order for one script).
		internal void Activate()
		{
			if (destroyed || !gameObject.activeInHierarchy) return;
			if (!awakened)
			{
				awakened = true;
				Engine.Call(this, "Awake");
			}
			if (enabledField && !isOn && !destroyed && gameObject.activeInHierarchy)
			{
				isOn = true;
				Engine.Call(this, "OnEnable");
			}
		}

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.FindMethod(GetType(), methodName, value, true);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var ps = m.GetParameters();
			object arg = value ?? (ps.Length == 1 && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null);
			var routine = (IEnumerator)m.Invoke(this, ps.Length == 0 ? null : new[] { arg });
			return Begin(routine, methodName);
		}

		Coroutine Begin(IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = this, methodName = methodName, root = routine };
			co.stack.Push(routine);
			coroutines.Add(co);
			co.Run();
			return co;
		}

		public void StopCoroutine(string methodName) { foreach (var co in coroutines.Where(c => c.methodName == methodName).ToList()) co.Stop(); }
		public void StopCoroutine(IEnumerator routine) { foreach (var co in coroutines.Where(c => c.root == routine).ToList()) co.Stop(); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopAllCoroutines() { foreach (var co in coroutines.ToList()) co.Stop(); }

		// Resumes this behaviour's coroutines whose wait is over (once per frame each).
		internal void TickCoroutines()
		{
			foreach (var co in coroutines.ToArray())
				if (!co.done && co.lastFrame < Time.frameCount && co.Ready()) co.Run();
		}
	}

	public sealed partial class Coroutine
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal float resumeAt;
		internal int lastFrame = -1;
		internal bool done;

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		internal bool Ready()
		{
			switch (waitFor)
			{
				case WaitForSeconds _: return Time.time >= resumeAt;
				case AsyncOperation op: return op.isDone;
				case CustomYieldInstruction custom: return !custom.keepWaiting;
				case Coroutine other: return other.done;
				// Any other yielded value, null included, resumes at the next frame's coroutine
				// pass after Update, whatever its type; Unity resumes end-of-frame and
				// fixed-update waits at other points of the frame.
				default: return true;
			}
		}

		// Runs the routine (and routines it yields) up to its next wait.
		internal void Run()
		{
			lastFrame = Time.frameCount;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
					Stop();
					return;
				}
				if (done) return;
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
				waitFor = y;
				if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				return;
			}
		}
	}
}
