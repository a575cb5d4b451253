// Stand-in for the Unity engine's physics (UnityEngine): Physics.Raycast, Physics2D.GetRayIntersectionNonAlloc, Ray, hits and
// Bounds; plus the Host's trigger checks (OnTriggerEnter/Exit) and the per-axis blocking of moved rigidbodies.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public static class Physics
	{
		static readonly List<Collider> active = new List<Collider>(), body = new List<Collider>(), near = new List<Collider>(), inside = new List<Collider>();
		static Dictionary<long, KeyValuePair<Collider, Collider>> pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();
		static Dictionary<long, KeyValuePair<Collider, Collider>> lastPairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();
		static readonly List<KeyValuePair<Collider, Collider>> exits = new List<KeyValuePair<Collider, Collider>>(), enters = new List<KeyValuePair<Collider, Collider>>();
		static int activeFrame = -1;
		static readonly Comparison<Collider> byMinX = (a, b) => a.min.x.CompareTo(b.min.x);

		/// <summary>The nearest collider (triggers too) hit along the ray.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			foreach (Collider c in Host.colliders)
			{
				if (!Takes(c)) continue;
				c.UpdateShape();
				float t;
				// A capsule (p0 differs from p1) is tested against its min-max box here, not its
				// rounded shape as in Unity. A ray that starts inside a collider hits it at
				// distance 0, while Unity's Raycast does not detect colliders that contain the
				// ray's origin.
				if (c.isBox || c.p0 != c.p1 ? RayBox(ray, c.min, c.max, out t) : RaySphere(ray, c.p0, c.r, out t))
					if (t <= best)
					{
						best = t;
						hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(t), distance = t };
					}
			}
			return hitInfo.collider != null;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
		}

		static bool RayBox(Ray ray, Vector3 min, Vector3 max, out float t)
		{
			float near = 0f, far = float.MaxValue;
			t = 0f;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i];
				if (Math.Abs(d) < 1E-8f)
				{
					if (o < min[i] || o > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return false;
			}
			t = near;
			return true;
		}

		static bool RaySphere(Ray ray, Vector3 c, float r, out float t)
		{
			Vector3 m = ray.origin - c;
			float b = Vector3.Dot(m, ray.direction), q = m.sqrMagnitude - r * r;
			t = 0f;
			if (q > 0f && b > 0f) return false;
			float disc = b * b - q;
			if (disc < 0f) return false;
			t = Math.Max(0f, -b - (float)Math.Sqrt(disc));
			return true;
		}

		internal static bool Takes(Collider c) { return !c.destroyed && c.m_Enabled && c.go.activeInHierarchy; }

		/// <summary>Trigger check of the frame: OnTriggerEnter/Exit for pairs (one a trigger) that began/stopped overlapping.</summary>
		internal static void Step()
		{
			Gather();
			pairs.Clear();
			for (int i = 0; i < active.Count; i++)
			{
				Collider a = active[i];
				for (int j = i + 1; j < active.Count; j++)
				{
					Collider b = active[j];
					if (b.min.x >= a.max.x) break;
					// A pair needs only one trigger here, unlike Unity, which sends trigger
					// messages only when at least one of the two colliders also has a Rigidbody or
					// CharacterController; OnTriggerStay is never sent in this stub.
					if (!a.m_IsTrigger && !b.m_IsTrigger || b.min.y >= a.max.y || a.min.y >= b.max.y || b.min.z >= a.max.z || a.min.z >= b.max.z) continue;
					if ((object)a.go == b.go || (object)a.body != null && (object)a.body == b.body || !Overlap(a, b)) continue;
					pairs[Key(a, b)] = new KeyValuePair<Collider, Collider>(a, b);
				}
			}
			exits.Clear();
			enters.Clear();
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in lastPairs)
				if (!pairs.ContainsKey(p.Key) && Takes(p.Value.Key) && Takes(p.Value.Value)) exits.Add(p.Value);
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in pairs)
				if (!lastPairs.ContainsKey(p.Key)) enters.Add(p.Value);
			Dictionary<long, KeyValuePair<Collider, Collider>> swap = lastPairs;
			lastPairs = pairs;
			pairs = swap;
			foreach (KeyValuePair<Collider, Collider> p in exits)
			{
				Send(p.Key, p.Value, false);
				Send(p.Value, p.Key, false);
			}
			foreach (KeyValuePair<Collider, Collider> p in enters)
			{
				Send(p.Key, p.Value, true);
				Send(p.Value, p.Key, true);
			}
		}

		/// <summary>The colliders taking part this frame, with their shapes, sorted by the left edge.</summary>
		static void Gather()
		{
			activeFrame = Host.frame;
			active.Clear();
			foreach (Collider c in Host.colliders)
				if (Takes(c))
				{
					c.UpdateShape();
					active.Add(c);
				}
			active.Sort(byMinX);
		}

		static long Key(Collider a, Collider b)
		{
			return a.id < b.id ? (long)a.id << 32 | (uint)b.id : (long)b.id << 32 | (uint)a.id;
		}

		/// <summary>Trigger messages go to every script of the collider's object (disabled ones too, like Unity) and of its rigidbody's.</summary>
		static void Send(Collider self, Collider other, bool enter)
		{
			Send(self.go, other, enter);
			if ((object)self.body != null && (object)self.body.go != self.go) Send(self.body.go, other, enter);
		}

		static void Send(GameObject go, Collider other, bool enter)
		{
			if (!go.activeInHierarchy) return;
			object[] args = { other };
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				MethodInfo m = enter ? mb.info.onTriggerEnter : mb.info.onTriggerExit;
				if (m != null) Host.Call(mb, m, args);
			}
		}

		/// <summary>Whether two shapes (bounds already known) overlap; touching does not count.</summary>
		static bool Overlap(Collider a, Collider b)
		{
			if (!(a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z)) return false;
			if (a.isBox && b.isBox) return true;
			if (a.isBox)
			{
				Collider s = a;
				a = b;
				b = s;
			}
			if (b.isBox)
			{
				Vector3 p = Closest(a.p0, a.p1, (b.min + b.max) * 0.5f);
				Vector3 q = new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), Mathf.Clamp(p.z, b.min.z, b.max.z));
				return (p - q).sqrMagnitude < a.r * a.r;
			}
			Vector3 pa = Closest(a.p0, a.p1, (b.p0 + b.p1) * 0.5f);
			Vector3 pb = Closest(b.p0, b.p1, pa);
			pa = Closest(a.p0, a.p1, pb);
			return (pa - pb).sqrMagnitude < (a.r + b.r) * (a.r + b.r);
		}

		static Vector3 Closest(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float len = ab.sqrMagnitude;
			return len < 1E-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
		}

		/// <summary>Moves a rigidbody axis by axis; an axis step is undone if the body's non-trigger colliders would come to
		/// overlap a non-trigger collider of an object without a Rigidbody that they did not overlap before.</summary>
		internal static void MoveBody(Rigidbody rb, Vector3 target)
		{
			Transform t = rb.transform;
			Vector3 pos = t.position, delta = target - pos;
			body.Clear();
			CollectBody(t, rb);
			if (body.Count == 0 || delta.sqrMagnitude == 0f)
			{
				t.position = target;
				return;
			}
			// Obstacles near the whole move, and those the body already overlaps (it may move out of them).
			Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
			foreach (Collider b in body)
			{
				b.UpdateShape();
				lo = Vector3.Min(lo, Vector3.Min(b.min, b.min + delta));
				hi = Vector3.Max(hi, Vector3.Max(b.max, b.max + delta));
			}
			near.Clear();
			inside.Clear();
			if (activeFrame != Host.frame) Gather();
			foreach (Collider c in active)
				if (IsObstacle(c) && c.min.x < hi.x && lo.x < c.max.x && c.min.y < hi.y && lo.y < c.max.y && c.min.z < hi.z && lo.z < c.max.z)
				{
					near.Add(c);
					if (Hits(c)) inside.Add(c);
				}
			for (int axis = 0; axis < 3; axis++)
			{
				if (delta[axis] == 0f) continue;
				Vector3 next = pos;
				next[axis] += delta[axis];
				t.position = next;
				foreach (Collider b in body) b.UpdateShape();
				bool blocked = false;
				foreach (Collider c in near)
					if (!inside.Contains(c) && Hits(c)) { blocked = true; break; }
				if (blocked) t.position = pos;
				else pos = next;
			}
			foreach (Collider b in body) b.UpdateShape();
		}

		static void CollectBody(Transform t, Rigidbody rb)
		{
			foreach (Component c in t.go.components)
			{
				Collider col = c as Collider;
				if (col != null && !col.isTrigger && Takes(col) && col.FindBody() == (object)rb) body.Add(col);
			}
			foreach (Transform child in t.children) CollectBody(child, rb);
		}

		static bool IsObstacle(Collider c)
		{
			if (c.m_IsTrigger || (object)c.body != null || !Takes(c)) return false;
			c.UpdateShape();
			return (object)c.body == null;
		}

		/// <summary>Whether the body (at the transform's current place) overlaps the obstacle.</summary>
		static bool Hits(Collider obstacle)
		{
			foreach (Collider b in body)
				if (Overlap(b, obstacle)) return true;
			return false;
		}

		internal static void Clear()
		{
			pairs.Clear();
			lastPairs.Clear();
			active.Clear();
			activeFrame = -1;
		}
	}

	public static class Physics2D
	{
		static readonly List<RaycastHit2D> hits = new List<RaycastHit2D>();

		/// <summary>2D colliders lie in the plane z = their object's z; the hits where the ray crosses them, nearest first.</summary>
		public static int GetRayIntersectionNonAlloc(Ray ray, RaycastHit2D[] results, float distance = Mathf.Infinity)
		{
			hits.Clear();
			foreach (Collider2D c in Host.colliders2D)
			{
				if (c.destroyed || !c.enabled || !c.go.activeInHierarchy || Math.Abs(ray.direction.z) < 1E-8f) continue;
				float t = (c.transform.position.z - ray.origin.z) / ray.direction.z;
				if (t < 0f || t > distance) continue;
				Vector3 p = ray.GetPoint(t);
				if (c.Contains(p)) hits.Add(new RaycastHit2D { collider = c, point = p, distance = t });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			int n = Math.Min(hits.Count, results.Length);
			for (int i = 0; i < n; i++) results[i] = hits[i];
			return n;
		}
	}
}
