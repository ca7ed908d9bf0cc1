// Stand-in for the Unity engine (UnityEngine): Engine, the player loop the player and the tests drive (not a Unity API)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FrameTime = 1f / 30f;

		internal static long nextId;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static int building;
		internal static bool inFrame;
		static bool loading;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string pendingScene;
		static AsyncOperation pendingOperation;
		static float fixedTimeAccumulator;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// ---- the frame ----
		public static void Step(float dt)
		{
			inFrame = true;
			Time.Advance(dt);
			Input.NextFrame(dt);
			RunStarts();
			fixedTimeAccumulator += Time.deltaTime;
			while (Time.fixedDeltaTime > 0f && fixedTimeAccumulator >= Time.fixedDeltaTime - 1e-5f)
			{
				fixedTimeAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				foreach (var b in Running()) Call(b, "FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			RunStarts();
			foreach (var b in Running()) Call(b, "Update");
			foreach (var b in behaviours.ToArray()) if (!b.destroyed) b.TickCoroutines();
			foreach (var b in Running()) Call(b, "LateUpdate");
			// Animators advance, and their events fire, after LateUpdate in this stub; Unity's
			// internal animation update runs after the coroutine pass and before LateUpdate.
			Animator.UpdateAll(Time.deltaTime);
			FlushDestroys();
			inFrame = false;
			if (pendingScene != null)
			{
				string scene = pendingScene;
				AsyncOperation op = pendingOperation;
				pendingScene = null;
				pendingOperation = null;
				LoadScene(scene);
				if (op != null) op.isDone = true;
			}
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			for (int i = 0; i < frames; i++) Step(FrameTime);
		}

		// Behaviours started, enabled and active, in creation order (snapshot).
		static IEnumerable<MonoBehaviour> Running()
		{
			foreach (var b in behaviours.ToArray())
				if (b.isOn && b.started && !b.destroyed) yield return b;
		}

		static void RunStarts()
		{
			List<MonoBehaviour> fresh;
			while ((fresh = behaviours.Where(b => b.isOn && !b.started && !b.destroyed).ToList()).Count > 0)
				foreach (var b in fresh)
					if (b.isOn && !b.started && !b.destroyed)
					{
						b.started = true;
						Call(b, "Start");
					}
		}

		static void FlushDestroys()
		{
			var due = pendingDestroys.Where(p => p.Value <= Time.time).ToList();
			pendingDestroys.RemoveAll(p => p.Value <= Time.time);
			foreach (var p in due) Object.DestroyImmediate(p.Key);
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		// ---- scenes ----
		internal static void RequestLoad(string name, AsyncOperation op)
		{
			if (!inFrame && !loading && op == null) { LoadScene(name); return; }
			pendingScene = name;
			pendingOperation = op;
		}

		static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
				return;
			}
			foreach (var go in RootsOf(objects).Where(g => !g.dontDestroyOnLoad && !g.isPrefab).ToList()) go.DestroyNow();
			pendingDestroys.RemoveAll(p => !p.Key);
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			Application.loadedLevelName = name;
			loading = true;
			building++;
			try
			{
				try { build(); }
				finally { building--; }
				foreach (var go in RootsOf(objects).ToList()) Awaken(go);
			}
			finally { loading = false; }
		}

		static IEnumerable<GameObject> RootsOf(IEnumerable<GameObject> list)
		{
			return list.Where(g => !g.destroyed && g.transform.parent == null);
		}

		public static List<GameObject> RootObjects() { return RootsOf(objects).Where(g => !g.isPrefab).ToList(); }

		public static void MarkPrefab(GameObject go)
		{
			if (go.activeInHierarchy) Deactivate(go);
			go.isPrefab = true;
		}

		public static void Reset()
		{
			foreach (var go in RootsOf(objects).ToList()) go.DestroyNow();
			objects.Clear();
			behaviours.Clear();
			pendingDestroys.Clear();
			scenes.Clear();
			pendingScene = null;
			pendingOperation = null;
			building = 0;
			loading = false;
			inFrame = false;
			fixedTimeAccumulator = 0f;
			Time.Reset();
			Input.Clear();
			Physics.Reset();
			Application.Reset();
		}

		// ---- activation ----
		// Awake/OnEnable (Unity order: per object, its scripts in order, then its children) for every active object of go's tree.
		internal static void Awaken(GameObject go)
		{
			if (building > 0 || !go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb) mb.Activate();
			foreach (var c in go.components.ToArray())
				if (!(c is MonoBehaviour) && !c.destroyed) c.OnActivated();
			foreach (var child in go.transform.children.ToArray())
				Awaken(child.gameObject);
		}

		// OnDisable for the enabled scripts of go's tree; its coroutines stop.
		internal static void Deactivate(GameObject go)
		{
			foreach (var g in go.Subtree(true).ToList())
				foreach (var c in g.components.ToArray())
					if (c is MonoBehaviour mb)
					{
						if (mb.isOn) { mb.isOn = false; Call(mb, "OnDisable"); }
						mb.StopAllCoroutines();
					}
		}

		// ---- calling scripts by name ----
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] found;
			if (methodCache.TryGetValue((type, name), out found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
						&& !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
						list.Add(m);
			return methodCache[(type, name)] = list.ToArray();
		}

		// The method a message with this argument reaches: one parameter taking the value, else none
		// (without a value: none, else one parameter that gets its default).
		internal static MethodInfo FindMethod(Type type, string name, object arg, bool coroutine = false)
		{
			var ms = Methods(type, name).Where(m => !coroutine || typeof(IEnumerator).IsAssignableFrom(m.ReturnType)).ToArray();
			MethodInfo none = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
			MethodInfo one = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
			return arg == null ? none ?? one : one ?? none;
		}

		// A lifecycle call (no argument); an IEnumerator result (Start) runs as a coroutine.
		internal static void Call(MonoBehaviour b, string name)
		{
			var m = Methods(b.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m != null) Invoke(b, m, null);
		}

		// SendMessage: every MonoBehaviour of the object that has the method (disabled ones too).
		internal static bool Message(GameObject go, string name, object arg)
		{
			if (!go.activeInHierarchy) return false;
			bool received = false;
			foreach (var c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour b) || b.destroyed) continue;
				var m = FindMethod(b.GetType(), name, arg);
				if (m == null) continue;
				received = true;
				var ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null
					: new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
				Invoke(b, m, args);
			}
			return received;
		}

		static void Invoke(MonoBehaviour b, MethodInfo m, object[] args)
		{
			object result;
			try { result = m.Invoke(b, args); }
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
				return;
			}
			if (result is IEnumerator routine && !b.destroyed) b.StartCoroutine(routine);
		}
	}
}
