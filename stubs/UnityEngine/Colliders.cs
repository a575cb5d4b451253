// Stand-in for the Unity engine's colliders and Rigidbody (UnityEngine): plain shapes with world bounds, used by the
// Host's trigger checks, raycasts and the blocking of rigidbodies.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		[SerializeField] internal bool m_IsTrigger;
		// World shape, refreshed by UpdateShape: the bounds, and for spheres/capsules a segment p0-p1 with radius r.
		// It is kept while neither the transforms up the hierarchy (stamps) nor the components changed.
		internal Vector3 min, max, p0, p1;
		internal float r;
		internal bool isBox;
		internal int shapeStamp = -1, bodyVersion = -1;
		internal Rigidbody body;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		public Bounds bounds
		{
			// Unlike Unity, which gives empty bounds when the collider is disabled or its object
			// inactive, this stub works the box out from the shape every time.
			get
			{
				UpdateShape();
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		internal Rigidbody FindBody()
		{
			for (Transform t = transform; t != null; t = t.parentField)
			{
				Rigidbody rb = t.go.GetComponent<Rigidbody>();
				if (rb != null) return rb;
			}
			return null;
		}

		internal void UpdateShape()
		{
			int stamp = 0;
			for (Transform t = go._transform; t != null; t = t.parentField)
				if (t.stamp > stamp) stamp = t.stamp;
			if (bodyVersion != Host.componentVersion)
			{
				bodyVersion = Host.componentVersion;
				body = FindBody();
			}
			if (stamp == shapeStamp) return;
			shapeStamp = stamp;
			Shape(go._transform);
		}

		internal void Dirty() { shapeStamp = -1; }

		internal virtual void Shape(Transform t) { min = max = p0 = p1 = t.position; }

		internal static float MaxAbs(float a, float b) { return Math.Max(Math.Abs(a), Math.Abs(b)); }

		internal void SetSegment(Vector3 a, Vector3 b, float radius)
		{
			isBox = false;
			p0 = a;
			p1 = b;
			r = radius;
			Vector3 e = new Vector3(radius, radius, radius);
			min = new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)) - e;
			max = new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)) + e;
		}
	}

	public class SphereCollider : Collider
	{
		[SerializeField] float m_Radius = 0.5f;
		[SerializeField] Vector3 m_Center;

		public float radius { get { return m_Radius; } set { m_Radius = value; Dirty(); } }
		public Vector3 center { get { return m_Center; } set { m_Center = value; Dirty(); } }

		internal override void Shape(Transform t)
		{
			Vector3 s = t.lossyScale, c = t.TransformPoint(m_Center);
			SetSegment(c, c, m_Radius * MaxAbs(MaxAbs(s.x, s.y), s.z));
		}
	}

	public class CapsuleCollider : Collider
	{
		[SerializeField] float m_Radius = 0.5f;
		[SerializeField] float m_Height = 2f;
		[SerializeField] Vector3 m_Center;
		[SerializeField] int m_Direction = 1;

		public float radius { get { return m_Radius; } set { m_Radius = value; Dirty(); } }
		public float height { get { return m_Height; } set { m_Height = value; Dirty(); } }
		public Vector3 center { get { return m_Center; } set { m_Center = value; Dirty(); } }
		public int direction { get { return m_Direction; } set { m_Direction = value; Dirty(); } }

		internal override void Shape(Transform t)
		{
			Vector3 s = t.lossyScale, c = t.TransformPoint(m_Center), axis = Vector3.zero;
			axis[m_Direction] = 1f;
			float along = Math.Abs(s[m_Direction]);
			float across = MaxAbs(s[(m_Direction + 1) % 3], s[(m_Direction + 2) % 3]);
			float radius = m_Radius * across, half = Math.Max(0f, m_Height * along * 0.5f - radius);
			axis = t.rotation * axis * half;
			SetSegment(c - axis, c + axis, radius);
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Size = Vector3.one;
		[SerializeField] Vector3 m_Center;

		public Vector3 size { get { return m_Size; } set { m_Size = value; Dirty(); } }
		public Vector3 center { get { return m_Center; } set { m_Center = value; Dirty(); } }

		internal override void Shape(Transform t)
		{
			Vector3 h = Vector3.Scale(m_Size, t.lossyScale) * 0.5f, c = t.TransformPoint(m_Center);
			Quaternion q = t.rotation;
			Vector3 ax = q * new Vector3(h.x, 0f, 0f), ay = q * new Vector3(0f, h.y, 0f), az = q * new Vector3(0f, 0f, h.z);
			Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
				Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			isBox = true;
			min = c - e;
			max = c + e;
		}
	}

	public class Collider2D : Behaviour
	{
		[SerializeField] Vector2 m_Offset;
		[SerializeField] bool m_IsTrigger;

		public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		/// <summary>Whether the world point (x, y) lies inside the collider.</summary>
		internal virtual bool Contains(Vector2 p) { return false; }
		internal Vector2 WorldCenter { get { return transform.TransformPoint(new Vector3(m_Offset.x, m_Offset.y, 0f)); } }
	}

	public class BoxCollider2D : Collider2D
	{
		[SerializeField] Vector2 m_Size = Vector2.one;
		public Vector2 size { get { return m_Size; } set { m_Size = value; } }

		/// <summary>
		/// The box is tested as axis-aligned around its world centre, using only the scale, so a
		/// rotated transform is ignored, unlike Unity's 2D physics, which tests the rotated box.
		/// </summary>
		internal override bool Contains(Vector2 p)
		{
			Vector3 s = transform.lossyScale;
			Vector2 c = WorldCenter, d = p - c;
			return Math.Abs(d.x) <= Math.Abs(m_Size.x * s.x) * 0.5f && Math.Abs(d.y) <= Math.Abs(m_Size.y * s.y) * 0.5f;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		/// <summary>Setting position or rotation teleports the body.</summary>
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		/// <summary>
		/// Setting rotation writes the transform at once; in Unity a Rigidbody.rotation change
		/// reaches the transform only after the next physics step.
		/// </summary>
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		/// <summary>
		/// Turns the transform at once, unlike Unity, where MoveRotation takes effect during the
		/// next physics step.
		/// </summary>
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
	}
}
