// Stand-in for the Unity engine (UnityEngine): GameObject (components, active state, layer/tag, Find, messages)
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefab, dontDestroyOnLoad;
		internal readonly long id = Engine.nextId++;
		string goName;

		/// <summary>
		/// Any integer is kept as the layer here, while Unity reports an error when a layer outside
		/// the range 0 to 31 is assigned.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string can be assigned as the tag here, while Unity throws when a tag is assigned
		/// that is not defined in the project's tag list.
		/// </summary>
		public string tag = "Untagged";
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; internal set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			goName = name;
			Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			Engine.objects.Add(this);
			foreach (var t in components) AddComponent(t);
		}

		internal override string GetName() { return goName; }
		internal override void SetName(string value) { goName = value; }
		public GameObject gameObject { get { return this; } }

		// Active in the scene: itself and every parent active, not inside a prefab asset, not destroyed.
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed) return false;
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.gameObject.activeSelf || t.gameObject.isPrefab) return false;
				return true;
			}
		}
		internal bool ActiveChain { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.ActiveChain); } }

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was == activeInHierarchy) return;
			if (value) Engine.Awaken(this);
			else Engine.Deactivate(this);
		}

		/// <summary>
		/// A tag that is not defined simply gives false here, while Unity reports an error for it.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		// ---- components ----
		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is Transform t) transform = t;
			c.OnAttached();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
				return transform;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (Engine.building == 0 && activeInHierarchy && c is MonoBehaviour mb) mb.Activate();
			return c;
		}

		public T GetComponent<T>() { foreach (var c in components) if (c is T r) return r; return default(T); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return Subtree(includeInactive).SelectMany(g => g.components.OfType<T>()).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Subtree(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray(); }
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.ActiveChain)
					foreach (var c in t.gameObject.components) if (c is T r) return r;
			return default(T);
		}

		// This object and its descendants, depth first (only active ones unless includeInactive).
		internal IEnumerable<GameObject> Subtree(bool includeInactive)
		{
			if (!includeInactive && !ActiveChain) yield break;
			yield return this;
			foreach (var child in transform.children.ToArray())
				foreach (var g in child.gameObject.Subtree(includeInactive)) yield return g;
		}

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Message(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var g in Subtree(false).ToArray()) received |= Engine.Message(g, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// ---- find ----
		// Active objects by name, or by path "a/b" (a leading '/' anchors it at a root).
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (var go in Engine.objects.ToArray())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				int i = parts.Length - 2;
				for (; i >= 0 && t.parent != null && t.parent.name == parts[i]; i--) t = t.parent;
				if (i < 0 && (!name.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}

		// ---- destroy ----
		internal void DestroyNow()
		{
			if (destroyed) return;
			if (activeInHierarchy) Engine.Deactivate(this);
			var all = Subtree(true).ToList();
			foreach (var g in all)
				foreach (var c in g.components.ToArray())
					if (c is MonoBehaviour mb && mb.awakened) Engine.Call(mb, "OnDestroy");
			transform.SetParentRaw(null);
			foreach (var g in all)
			{
				g.destroyed = true;
				foreach (var c in g.components)
				{
					c.destroyed = true;
					if (c is MonoBehaviour mb) mb.StopAllCoroutines();
					c.OnDetached();
				}
			}
		}
	}
}
