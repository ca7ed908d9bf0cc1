// Stand-in for the Unity engine (UnityEngine): plain physics (collider shapes, rigidbody motion, triggers, raycasts, layers)
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// The layer table is static and shared by every scene; ResetNames puts back the built-in
	/// names.
	/// </summary>
	public struct LayerMask
	{
		static readonly string[] names = new string[32];
		static LayerMask() { ResetNames(); }
		internal static void ResetNames()
		{
			Array.Clear(names, 0, names.Length);
			names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
		}

		int mask;
		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int v) { return new LayerMask { mask = v }; }

		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
			return m;
		}
		// Stand-in: the project's layer table (Unity keeps it in the project settings).
		public static void SetLayerName(int layer, string name) { names[layer] = name; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { return collider == null ? null : rigidbody != null ? rigidbody.transform : collider.transform; } }
	}

	public class Rigidbody : Component
	{
		internal static readonly List<Rigidbody> all = new List<Rigidbody>();
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;

		internal override void OnAttached() { all.Add(this); }
		internal override void OnDetached() { all.Remove(this); }
	}

	// A collider is a capsule (segment a-b, radius r; a sphere when a == b) or an oriented box, in world space.
	internal struct Shape
	{
		public bool box;
		public Vector3 a, b;
		public float r;
		public Vector3 c, ax, ay, az, half;
	}

	public class Collider : Component
	{
		internal static readonly List<Collider> all = new List<Collider>();
		static long nextSerial;
		[NonSerialized] internal long serial = nextSerial++;
		public bool enabled = true;
		public bool isTrigger;

		internal override void OnAttached() { all.Add(this); }
		internal override void OnDetached() { all.Remove(this); }
		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					var rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		internal virtual Shape WorldShape() { return new Shape { a = transform.position, b = transform.position }; }

		public Bounds bounds
		{
			get
			{
				Shape s = WorldShape();
				Vector3 min, max;
				if (s.box)
				{
					Vector3 e = Abs(s.ax) * s.half.x + Abs(s.ay) * s.half.y + Abs(s.az) * s.half.z;
					min = s.c - e; max = s.c + e;
				}
				else
				{
					Vector3 r = new Vector3(s.r, s.r, s.r);
					min = Vector3.Min(s.a, s.b) - r; max = Vector3.Max(s.a, s.b) + r;
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Shape WorldShape()
		{
			Vector3 c = transform.TransformPoint(center), s = Abs(transform.lossyScale);
			return new Shape { a = c, b = c, r = radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z)) };
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1; // 0 X, 1 Y, 2 Z

		internal override Shape WorldShape()
		{
			Vector3 c = transform.TransformPoint(center), s = Abs(transform.lossyScale);
			Vector3 axis = direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward;
			float along = direction == 0 ? s.x : direction == 1 ? s.y : s.z;
			float across = direction == 0 ? Mathf.Max(s.y, s.z) : direction == 1 ? Mathf.Max(s.x, s.z) : Mathf.Max(s.x, s.y);
			float r = radius * across;
			float halfSegment = Mathf.Max(height * along * 0.5f - r, 0f);
			Vector3 w = transform.rotation * axis * halfSegment;
			return new Shape { a = c - w, b = c + w, r = r };
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Shape WorldShape()
		{
			Quaternion q = transform.rotation;
			return new Shape
			{
				box = true, c = transform.TransformPoint(center),
				ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward,
				half = Abs(Vector3.Scale(size, transform.lossyScale)) * 0.5f
			};
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static List<(Collider, Collider)> touching = new List<(Collider, Collider)>();

		internal static void Reset()
		{
			gravity = new Vector3(0f, -9.81f, 0f);
			touching.Clear();
		}

		// One fixed step: rigidbodies move, then trigger enter/exit go to both sides.
		internal static void Simulate(float dt)
		{
			foreach (var rb in Rigidbody.all.ToArray())
			{
				if (rb.isKinematic || !rb.gameObject.activeInHierarchy) continue;
				if (rb.useGravity) rb.velocity += gravity * dt;
				rb.transform.position += rb.velocity * dt;
			}

			var live = Collider.all.Where(c => c.Live).ToList();
			var shapes = live.Select(c => c.WorldShape()).ToArray();
			var bodies = live.Select(c => c.attachedRigidbody).ToArray();
			var boxes = live.Select(c => c.bounds).ToArray();
			var now = new List<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider x = live[i], y = live[j];
					if (!x.isTrigger && !y.isTrigger) continue;
					if (x.gameObject == y.gameObject || (bodies[i] != null && bodies[i] == bodies[j])) continue;
					if (!BoundsTouch(boxes[i], boxes[j]) || !Overlap(shapes[i], shapes[j])) continue;
					now.Add(x.serial < y.serial ? (x, y) : (y, x));
				}
			var before = touching;
			touching = now;
			var nowSet = new HashSet<(Collider, Collider)>(now);
			var beforeSet = new HashSet<(Collider, Collider)>(before);
			foreach (var p in before)
				if (!nowSet.Contains(p) && p.Item1.Live && p.Item2.Live) Send(p, "OnTriggerExit");
			foreach (var p in now)
				if (!beforeSet.Contains(p)) Send(p, "OnTriggerEnter");
		}

		static void Send((Collider, Collider) p, string message)
		{
			Notify(p.Item1, p.Item2, message);
			Notify(p.Item2, p.Item1, message);
		}

		static void Notify(Collider self, Collider other, string message)
		{
			Engine.Message(self.gameObject, message, other);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) Engine.Message(rb.gameObject, message, other);
		}

		// ---- queries ----
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			bool hit = false;
			Vector3 o = ray.origin, d = ray.direction.normalized;
			foreach (var c in Collider.all.ToArray())
			{
				if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 n;
				float t = RayShape(o, d, c.WorldShape(), out n);
				if (t < 0f || t > best) continue;
				best = t;
				hit = true;
				hitInfo = new RaycastHit { point = o + d * t, normal = n, distance = t, collider = c };
			}
			return hit;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			var sphere = new Shape { a = position, b = position, r = radius };
			return Collider.all.Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0 && Overlap(sphere, c.WorldShape())).ToArray();
		}

		// ---- geometry ----
		static bool BoundsTouch(Bounds a, Bounds b)
		{
			Vector3 d = a.center - b.center, e = a.extents + b.extents;
			return Mathf.Abs(d.x) <= e.x && Mathf.Abs(d.y) <= e.y && Mathf.Abs(d.z) <= e.z;
		}

		static bool Overlap(Shape s, Shape u)
		{
			if (!s.box && !u.box)
			{
				Vector3 p, q;
				ClosestSegmentSegment(s.a, s.b, u.a, u.b, out p, out q);
				return (p - q).sqrMagnitude <= (s.r + u.r) * (s.r + u.r);
			}
			if (s.box && u.box) return BoxBox(s, u);
			Shape box = s.box ? s : u, cap = s.box ? u : s;
			return SegmentBoxDistance(cap.a, cap.b, box) <= cap.r;
		}

		static Vector3 ClosestOnBox(Shape b, Vector3 p)
		{
			Vector3 d = p - b.c;
			return b.c + b.ax * Mathf.Clamp(Vector3.Dot(d, b.ax), -b.half.x, b.half.x)
				+ b.ay * Mathf.Clamp(Vector3.Dot(d, b.ay), -b.half.y, b.half.y)
				+ b.az * Mathf.Clamp(Vector3.Dot(d, b.az), -b.half.z, b.half.z);
		}

		// The distance from a point of the segment to the box is convex along it: ternary search.
		static float SegmentBoxDistance(Vector3 a, Vector3 b, Shape box)
		{
			Func<float, float> f = t => { Vector3 p = Vector3.Lerp(a, b, t); return (p - ClosestOnBox(box, p)).magnitude; };
			float lo = 0f, hi = 1f;
			for (int i = 0; i < 40; i++)
			{
				float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
				if (f(m1) <= f(m2)) hi = m2; else lo = m1;
			}
			return Mathf.Min(f((lo + hi) * 0.5f), Mathf.Min(f(0f), f(1f)));
		}

		static bool BoxBox(Shape s, Shape u)
		{
			Vector3[] sa = { s.ax, s.ay, s.az }, ua = { u.ax, u.ay, u.az };
			var axes = new List<Vector3>(sa.Concat(ua));
			foreach (var x in sa) foreach (var y in ua) { Vector3 c = Vector3.Cross(x, y); if (c.sqrMagnitude > 1e-8f) axes.Add(c.normalized); }
			Vector3 d = u.c - s.c;
			foreach (var axis in axes)
			{
				float rs = s.half.x * Mathf.Abs(Vector3.Dot(s.ax, axis)) + s.half.y * Mathf.Abs(Vector3.Dot(s.ay, axis)) + s.half.z * Mathf.Abs(Vector3.Dot(s.az, axis));
				float ru = u.half.x * Mathf.Abs(Vector3.Dot(u.ax, axis)) + u.half.y * Mathf.Abs(Vector3.Dot(u.ay, axis)) + u.half.z * Mathf.Abs(Vector3.Dot(u.az, axis));
				if (Mathf.Abs(Vector3.Dot(d, axis)) > rs + ru) return false;
			}
			return true;
		}

		static void ClosestSegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
		{
			Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
			float s, t;
			if (a <= 1e-8f && e <= 1e-8f) { s = t = 0f; }
			else if (a <= 1e-8f) { s = 0f; t = Mathf.Clamp01(f / e); }
			else
			{
				float c = Vector3.Dot(d1, r);
				if (e <= 1e-8f) { t = 0f; s = Mathf.Clamp01(-c / a); }
				else
				{
					float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
					s = denom > 1e-8f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
					t = (b * s + f) / e;
					if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
					else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
				}
			}
			c1 = p1 + d1 * s;
			c2 = p2 + d2 * t;
		}

		// Distance along the ray to where it enters the shape (-1: misses, or starts inside as Unity's rays do).
		static float RayShape(Vector3 o, Vector3 d, Shape s, out Vector3 normal)
		{
			normal = Vector3.zero;
			if (s.box)
			{
				Vector3[] axes = { s.ax, s.ay, s.az };
				float[] half = { s.half.x, s.half.y, s.half.z };
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				Vector3 n = Vector3.zero;
				for (int i = 0; i < 3; i++)
				{
					float oo = Vector3.Dot(o - s.c, axes[i]), dd = Vector3.Dot(d, axes[i]);
					if (Mathf.Abs(dd) < 1e-8f) { if (Mathf.Abs(oo) > half[i]) return -1f; continue; }
					float t1 = (-half[i] - oo) / dd, t2 = (half[i] - oo) / dd;
					Vector3 n1 = -axes[i];
					if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; n1 = axes[i]; }
					if (t1 > tmin) { tmin = t1; n = n1; }
					tmax = Mathf.Min(tmax, t2);
				}
				if (tmin > tmax || tmin < 0f) return -1f;
				normal = n;
				return tmin;
			}
			Vector3 ba = s.b - s.a;
			float t;
			if (ba.sqrMagnitude < 1e-10f) t = RaySphere(o, d, s.a, s.r);
			else
			{
				Vector3 oa = o - s.a;
				float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa), rdoa = Vector3.Dot(d, oa), oaoa = Vector3.Dot(oa, oa);
				float qa = baba - bard * bard, qb = baba * rdoa - baoa * bard, qc = baba * oaoa - baoa * baoa - s.r * s.r * baba;
				float h = qb * qb - qa * qc;
				t = -1f;
				if (h >= 0f && Mathf.Abs(qa) > 1e-10f)
				{
					float tb = (-qb - Mathf.Sqrt(h)) / qa, y = baoa + tb * bard;
					if (y > 0f && y < baba) t = tb;
					else t = RaySphere(o, d, y <= 0f ? s.a : s.b, s.r);
				}
				else t = Mathf.Min(Positive(RaySphere(o, d, s.a, s.r)), Positive(RaySphere(o, d, s.b, s.r)));
				if (float.IsInfinity(t)) t = -1f;
			}
			if (t < 0f) return -1f;
			Vector3 p = o + d * t;
			Vector3 onAxis = s.a + ba * (ba.sqrMagnitude < 1e-10f ? 0f : Mathf.Clamp01(Vector3.Dot(p - s.a, ba) / ba.sqrMagnitude));
			normal = (p - onAxis).normalized;
			return t;
		}

		static float Positive(float t) { return t < 0f ? float.PositiveInfinity : t; }

		static float RaySphere(Vector3 o, Vector3 d, Vector3 c, float r)
		{
			Vector3 oc = o - c;
			float b = Vector3.Dot(oc, d), cc = Vector3.Dot(oc, oc) - r * r;
			if (cc < 0f) return -1f;
			float h = b * b - cc;
			if (h < 0f) return -1f;
			return -b - Mathf.Sqrt(h);
		}
	}
}
