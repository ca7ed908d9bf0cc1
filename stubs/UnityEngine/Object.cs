// Stand-in for the Unity engine (UnityEngine): Object (identity, destroyed == null, Instantiate as a serialising clone, Destroy, Find)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName = "";

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string value) { objectName = value; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, null)) return ReferenceEquals(b, null) || b.destroyed;
			if (ReferenceEquals(b, null)) return a.destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		// ---- Destroy ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!obj) return;
			Engine.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go) go.DestroyNow();
			else if (obj is Component c) c.DestroyComponentNow();
			else obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		// ---- Find ----
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in Engine.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (var c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		// ---- Instantiate ----
		public static Object Instantiate(Object original) { return Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, position, rotation); }

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceGo == null)
			{
				// Objects that are neither GameObjects nor components are copied field by field
				// here, so reference fields such as a Material's property tables stay shared with
				// the original, whereas Unity's Instantiate gives an independent copy.
				var copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<Object, Object>();
			GameObject cloneGo = CloneHierarchy(sourceGo, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component sc && !(sc is Transform))
					CopyFields(sc, pair.Value, map, sc.GetType());
			cloneGo.name = sourceGo.name + "(Clone)";
			if (position != null) { cloneGo.transform.position = position.Value; cloneGo.transform.rotation = rotation.Value; }
			Engine.Awaken(cloneGo);
			return map[original];
		}

		static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, src.transform.GetType());
			go.activeSelf = src.activeSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			Transform st = src.transform, ct = go.transform;
			map[st] = ct;
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (var child in st.children.ToArray())
				CloneHierarchy(child.gameObject, map).transform.SetParentRaw(ct);
			return go;
		}

		// Copies the fields Unity serialises: public or [SerializeField], not static, not [NonSerialized];
		// the engine's own types keep all their state (as Unity's native components do).
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, Type type)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					object value;
					if (TryCopyValue(f.GetValue(src), f.FieldType, map, 0, out value)) f.SetValue(dst, value);
				}
			}
			if (src is Behaviour sb) ((Behaviour)dst).enabledField = sb.enabledField;
		}

		static bool TryCopyValue(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = null;
			if (depth > 10 || typeof(Delegate).IsAssignableFrom(type)) return false;
			if (typeof(Object).IsAssignableFrom(type))
			{
				var o = value as Object;
				result = o != null && map.TryGetValue(o, out var mapped) ? mapped : value;
				return true;
			}
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType)
			{
				result = value;
				return true;
			}
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				Type et = type.GetElementType();
				if (value == null) return true;
				var src = (Array)value;
				var arr = Array.CreateInstance(et, src.Length);
				for (int i = 0; i < src.Length; i++)
				{
					if (!TryCopyValue(src.GetValue(i), et, map, depth + 1, out var e)) return false;
					arr.SetValue(e, i);
				}
				result = arr;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = type.GetGenericArguments()[0];
				if (value == null) return true;
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value)
				{
					if (!TryCopyValue(item, et, map, depth + 1, out var e)) return false;
					list.Add(e);
				}
				result = list;
				return true;
			}
			if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false))
			{
				if (value == null) return true;
				result = Activator.CreateInstance(value.GetType(), true);
				CopyFields(value, result, map, value.GetType());
				return true;
			}
			return false;
		}
	}
}
