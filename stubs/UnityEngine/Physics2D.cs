// Unity engine stand-in: 2D colliders and Physics2D queries answered from the live colliders' shapes and layers (no simulation); Rigidbody2D holds values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RigidbodyType2D
	{
		Dynamic = 0,
		Kinematic = 1
	}

	/// <summary>
	/// This body only stores its values: mass, drag, gravityScale and Physics2D.gravity never move
	/// it here, whereas Unity's simulation would.
	/// </summary>
	public sealed class Rigidbody2D : Component
	{
		Vector2 m_Velocity;

		public Vector2 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		public float angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float gravityScale { get; set; } = 1f;
		public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
		public RigidbodyType2D bodyType { get; set; }

		// no simulation: a body at rest sleeps
		public bool IsSleeping() { return m_Velocity == Vector2.zero && angularVelocity == 0f; }

		/// <summary>
		/// AddForce has an empty body in this stub, so velocity is left unchanged; in Unity it
		/// accelerates a dynamic body.
		/// </summary>
		public void AddForce(Vector2 force) { }
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }

		// the shape in world space, as a polygon (circles answer themselves)
		internal abstract Vector2[] WorldPolygon();

		internal virtual bool OverlapsCircle(Vector2 c, float r) { return Geometry2D.PolygonOverlapsCircle(WorldPolygon(), c, r); }

		internal virtual bool OverlapsBox(Vector2 min, Vector2 max) { return Geometry2D.PolygonOverlapsBox(WorldPolygon(), min, max); }

		public virtual Bounds bounds
		{
			get
			{
				Vector2[] poly = WorldPolygon();
				if (poly.Length == 0) return new Bounds(transform.position, Vector3.zero);
				Bounds b = new Bounds(new Vector3(poly[0].x, poly[0].y, transform.position.z), Vector3.zero);
				foreach (Vector2 p in poly) b.Encapsulate(new Vector3(p.x, p.y, transform.position.z));
				return b;
			}
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		Vector2 Center { get { return transform.TransformPoint(offset); } }

		float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
		}

		internal override Vector2[] WorldPolygon()
		{
			Vector2[] pts = new Vector2[16];
			Vector2 c = Center;
			float r = WorldRadius;
			for (int i = 0; i < 16; i++)
			{
				double a = i * Math.PI / 8.0;
				pts[i] = c + new Vector2((float)Math.Cos(a), (float)Math.Sin(a)) * r;
			}
			return pts;
		}

		internal override bool OverlapsCircle(Vector2 c, float r) { float d = WorldRadius + r; return (c - Center).sqrMagnitude <= d * d; }

		internal override bool OverlapsBox(Vector2 min, Vector2 max)
		{
			Vector2 c = Center;
			Vector2 closest = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
			return (closest - c).sqrMagnitude <= WorldRadius * WorldRadius;
		}

		public override Bounds bounds
		{
			get
			{
				float r = WorldRadius;
				Vector2 c = Center;
				return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(2f * r, 2f * r, 0f));
			}
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		internal override Vector2[] WorldPolygon()
		{
			Vector2 h = size / 2f, o = offset;
			return new Vector2[]
			{
				transform.TransformPoint(o + new Vector2(-h.x, -h.y)),
				transform.TransformPoint(o + new Vector2(h.x, -h.y)),
				transform.TransformPoint(o + new Vector2(h.x, h.y)),
				transform.TransformPoint(o + new Vector2(-h.x, h.y)),
			};
		}
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		readonly List<Vector2[]> m_Paths = new List<Vector2[]>
		{
			new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) }
		};

		public int pathCount
		{
			get { return m_Paths.Count; }
			set
			{
				while (m_Paths.Count > value) m_Paths.RemoveAt(m_Paths.Count - 1);
				while (m_Paths.Count < value) m_Paths.Add(new Vector2[0]);
			}
		}

		public void SetPath(int index, Vector2[] points)
		{
			if (index >= m_Paths.Count) pathCount = index + 1;
			m_Paths[index] = (Vector2[])points.Clone();
		}

		Vector2[] World(Vector2[] path)
		{
			Vector2[] w = new Vector2[path.Length];
			for (int i = 0; i < path.Length; i++) w[i] = transform.TransformPoint(path[i] + offset);
			return w;
		}

		internal override Vector2[] WorldPolygon()
		{
			List<Vector2> all = new List<Vector2>();
			foreach (Vector2[] p in m_Paths) all.AddRange(World(p));
			return all.ToArray();
		}

		internal override bool OverlapsCircle(Vector2 c, float r)
		{
			foreach (Vector2[] path in m_Paths)
				if (Geometry2D.PolygonOverlapsCircle(World(path), c, r)) return true;
			return false;
		}

		internal override bool OverlapsBox(Vector2 min, Vector2 max)
		{
			foreach (Vector2[] path in m_Paths)
				if (Geometry2D.PolygonOverlapsBox(World(path), min, max)) return true;
			return false;
		}
	}

	internal static class Geometry2D
	{
		public static bool PolygonContains(Vector2[] poly, Vector2 p)
		{
			bool inside = false;
			for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
			{
				Vector2 a = poly[i], b = poly[j];
				if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
			}
			return inside;
		}

		static float SegmentDistanceSqr(Vector2 p, Vector2 a, Vector2 b)
		{
			Vector2 ab = b - a;
			float len = ab.sqrMagnitude;
			float t = len == 0f ? 0f : Mathf.Clamp01(Vector2.Dot(p - a, ab) / len);
			return (a + ab * t - p).sqrMagnitude;
		}

		public static bool PolygonOverlapsCircle(Vector2[] poly, Vector2 c, float r)
		{
			if (poly.Length == 0) return false;
			if (PolygonContains(poly, c)) return true;
			for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
				if (SegmentDistanceSqr(c, poly[j], poly[i]) <= r * r) return true;
			return false;
		}

		static bool SegmentsIntersect(Vector2 p1, Vector2 p2, Vector2 q1, Vector2 q2)
		{
			float d1 = Cross(q2 - q1, p1 - q1), d2 = Cross(q2 - q1, p2 - q1);
			float d3 = Cross(p2 - p1, q1 - p1), d4 = Cross(p2 - p1, q2 - p1);
			return (d1 * d2 <= 0f) && (d3 * d4 <= 0f);
		}

		static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

		public static bool PolygonOverlapsBox(Vector2[] poly, Vector2 min, Vector2 max)
		{
			if (poly.Length == 0) return false;
			Vector2[] box = { min, new Vector2(max.x, min.y), max, new Vector2(min.x, max.y) };
			foreach (Vector2 p in poly)
				if (p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y) return true;
			foreach (Vector2 b in box)
				if (PolygonContains(poly, b)) return true;
			for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
				for (int k = 0; k < 4; k++)
					if (SegmentsIntersect(poly[j], poly[i], box[k], box[(k + 1) % 4])) return true;
			return false;
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
		public static bool queriesHitTriggers { get; set; } = true;

		static IEnumerable<Collider2D> Candidates(int layerMask)
		{
			foreach (Object o in EngineCore.FindLive(typeof(Collider2D)))
			{
				Collider2D c = (Collider2D)o;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.isTrigger && !queriesHitTriggers) continue;
				yield return c;
			}
		}

		public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
		{
			int n = 0;
			foreach (Collider2D c in Candidates(layerMask))
			{
				if (n >= results.Length) break;
				if (c.OverlapsCircle(point, radius)) results[n++] = c;
			}
			return n;
		}

		static void Box(Vector2 a, Vector2 b, out Vector2 min, out Vector2 max)
		{
			min = Vector2.Min(a, b);
			max = Vector2.Max(a, b);
		}

		public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
		{
			Vector2 min, max;
			Box(pointA, pointB, out min, out max);
			foreach (Collider2D c in Candidates(layerMask))
				if (c.OverlapsBox(min, max)) return c;
			return null;
		}
	}
}
