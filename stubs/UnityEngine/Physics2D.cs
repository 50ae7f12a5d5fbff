// Stands in for Unity's engine: 2D colliders, rigidbodies, queries, trigger messages and a plain
// collision response (bodies are pushed out of static colliders). Shapes are axis-aligned boxes and
// circles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1;
		// Unity's default force mode: applied over one fixed step of 0.02 s.
		public void AddForce(Vector2 force) => velocity += force / mass * 0.02f;
	}

	public class PhysicsMaterial2D : Object
	{
		public float bounciness;
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public PhysicsMaterial2D sharedMaterial;
		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

		internal bool Queryable => !isDestroyed && enabled && go.live && go.activeInHierarchy;
		// Either a box (half extents) or a circle (radius in half.x).
		internal abstract bool IsCircle { get; }
		internal Vector2 Center => transform.TransformPoint(offset);
		internal abstract Vector2 Half { get; }

		internal Vector2 Closest(Vector2 p)
		{
			Vector2 c = Center, h = Half;
			if (IsCircle) { var d = p - c; return d.magnitude <= h.x ? p : c + d.normalized * h.x; }
			return new Vector2(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y));
		}
		internal float Distance(Vector2 p) => (Closest(p) - p).magnitude;
		internal bool Contains(Vector2 p) => Distance(p) <= 0;

		// Where a ray from o along unit d enters the shape within max, or null; a ray that starts
		// inside hits at once.
		internal float? Enter(Vector2 o, Vector2 d, float max)
		{
			if (Contains(o)) return 0;
			Vector2 c = Center, h = Half;
			if (IsCircle)
			{
				Vector2 m = o - c;
				float b = Vector2.Dot(m, d), q = m.sqrMagnitude - h.x * h.x, disc = b * b - q;
				if (disc < 0) return null;
				float t = -b - Mathf.Sqrt(disc);
				return t >= 0 && t <= max ? t : (float?)null;
			}
			float tmin = 0, tmax = max;
			for (int i = 0; i < 2; i++)
			{
				float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, lo = (i == 0 ? c.x - h.x : c.y - h.y), hi = (i == 0 ? c.x + h.x : c.y + h.y);
				if (Math.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return null; continue; }
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				if (t1 > t2) (t1, t2) = (t2, t1);
				tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return null;
			}
			return tmin;
		}

		// Shortest distance between the shape and the segment a-b.
		internal float SegmentDistance(Vector2 a, Vector2 b, out Vector2 onSegment)
		{
			Vector2 d = b - a;
			float len = d.magnitude;
			var hit = Enter(a, len > 0 ? d / len : Vector2.zero, len);
			if (hit.HasValue) { onSegment = a + (len > 0 ? d / len : Vector2.zero) * hit.Value; return 0; }
			var points = new List<Vector2> { a, b };
			Vector2 c = Center, h = Half;
			if (IsCircle) points.Add(c);
			else points.AddRange(new[] { c + h, c - h, new Vector2(c.x + h.x, c.y - h.y), new Vector2(c.x - h.x, c.y + h.y) });
			float best = float.MaxValue;
			onSegment = a;
			foreach (var p in points)
			{
				Vector2 s = Physics2D.ClosestOnSegment(a, b, p);
				float dist = (Closest(s) - s).magnitude;
				if (dist < best) { best = dist; onSegment = s; }
			}
			return best;
		}

		// The shortest move that takes this shape out of the other, or null when they are apart; a
		// circle counts as its square where boxes meet it centre-in.
		internal Vector2? PushOut(Collider2D other)
		{
			Vector2 p = Center, h = Half;
			if (IsCircle)
			{
				Vector2 d = p - other.Closest(p);
				float dist = d.magnitude;
				if (dist >= h.x) return null;
				if (dist > 0) return d / dist * (h.x - dist);
				if (other.IsCircle)
				{
					d = p - other.Center;
					dist = d.magnitude;
					return (dist > 0 ? d / dist : Vector2.up) * (other.Half.x + h.x - dist);
				}
				h = new Vector2(h.x, h.x);
			}
			Vector2 c = other.Center, ho = other.IsCircle ? new Vector2(other.Half.x, other.Half.x) : other.Half;
			float dx = p.x - c.x, dy = p.y - c.y, ox = h.x + ho.x - Math.Abs(dx), oy = h.y + ho.y - Math.Abs(dy);
			if (ox <= 0 || oy <= 0) return null;
			return ox < oy ? new Vector2(dx < 0 ? -ox : ox, 0) : new Vector2(0, dy < 0 ? -oy : oy);
		}

		internal bool Overlaps(Collider2D other)
		{
			if (other.IsCircle) return Distance(other.Center) < other.Half.x;
			if (IsCircle) return other.Distance(Center) < Half.x;
			Vector2 a = Center, b = other.Center, ha = Half, hb = other.Half;
			return Math.Abs(a.x - b.x) < ha.x + hb.x && Math.Abs(a.y - b.y) < ha.y + hb.y;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override bool IsCircle => false;
		internal override Vector2 Half { get { var s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) / 2; } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override bool IsCircle => true;
		internal override Vector2 Half { get { var s = transform.lossyScale; return new Vector2(radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)), 0); } }
	}

	// Counts as a unit box of its transform.
	public class PolygonCollider2D : Collider2D
	{
		internal override bool IsCircle => false;
		internal override Vector2 Half { get { var s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)) / 2; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform => collider ? collider.transform : null;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider;
	}

	public static class Physics2D
	{
		/// <summary>
		/// Every query here defaults its mask to -1, so it also finds objects on the Ignore Raycast
		/// layer (2); Unity defaults to Physics2D.DefaultRaycastLayers, which leaves that layer
		/// out.
		/// </summary>
		static IEnumerable<Collider2D> Candidates(int layerMask)
			=> Engine.colliders.Where(c => c.Queryable && (layerMask & (1 << c.gameObject.layer)) != 0).ToList();

		internal static Vector2 ClosestOnSegment(Vector2 a, Vector2 b, Vector2 p)
		{
			Vector2 d = b - a;
			float l = d.sqrMagnitude;
			return l == 0 ? a : a + d * Mathf.Clamp01(Vector2.Dot(p - a, d) / l);
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1)
			=> OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
			=> Candidates(layerMask).Where(c => c.Distance(point) < radius).ToArray();

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = -1)
			=> Candidates(layerMask).FirstOrDefault(c => c.Contains(point));

		static RaycastHit2D[] Cast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Vector2 d = direction.normalized;
			var hits = new List<RaycastHit2D>();
			foreach (var c in Candidates(layerMask))
			{
				var t = c.Enter(origin, d, distance);
				if (t.HasValue) hits.Add(new RaycastHit2D { collider = c, distance = t.Value, point = origin + d * t.Value });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		/// <summary>
		/// Distance is capped at 1e6, so this ray misses anything farther away, which Unity's
		/// infinite ray would still hit.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -1)
			=> Cast(origin, direction, Math.Min(distance, 1e6f), layerMask).FirstOrDefault();

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = -1)
			=> LinecastAll(start, end, layerMask).FirstOrDefault();

		public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = -1)
			=> Cast(start, end - start, (end - start).magnitude, layerMask);

		/// <summary>
		/// Distance is where the centre line reaches the shape, or comes nearest to it, not where
		/// the swept circle first touches, as in Unity, so it can be up to radius longer.
		/// </summary>
		public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -1)
		{
			Vector2 end = origin + direction.normalized * Math.Min(distance, 1e6f);
			var hits = new List<RaycastHit2D>();
			foreach (var c in Candidates(layerMask))
				if (c.SegmentDistance(origin, end, out var s) < radius)
					hits.Add(new RaycastHit2D { collider = c, point = c.Closest(s), distance = (s - origin).magnitude });
			return hits.OrderBy(h => h.distance).ToArray();
		}

		// The collision response: each body's solid colliders leave the static solid ones (no
		// rigidbody) the shortest way and lose the part of the velocity pointing into them, which
		// a bouncy material reflects instead. Bodies pass through each other; triggers never block.
		internal static void Collide()
		{
			var solid = Candidates(-1).Where(c => !c.isTrigger).Select(c => (c, rb: c.attachedRigidbody)).ToList();
			var statics = solid.Where(s => !s.rb).Select(s => s.c).ToList();
			foreach (var (body, rb) in solid.Where(s => s.rb))
			{
				float bounce = body.sharedMaterial ? body.sharedMaterial.bounciness : 0;
				for (int pass = 0; pass < 3; pass++)
				{
					bool pushed = false;
					foreach (var other in statics)
					{
						var push = body.PushOut(other);
						if (push == null) continue;
						rb.transform.position += (Vector3)push.Value;
						Vector2 n = push.Value.normalized;
						float into = Vector2.Dot(rb.velocity, n);
						if (into < 0) rb.velocity -= n * into * (1 + bounce);
						pushed = true;
					}
					if (!pushed) break;
				}
			}
		}

		// Enter on the first frame a trigger overlaps another collider (one side with a rigidbody),
		// Stay while it lasts; both sides get the message.
		internal static void Triggers()
		{
			var all = Candidates(-1).ToList();
			var now = new HashSet<(int, int)>();
			foreach (var t in all.Where(c => c.isTrigger))
				foreach (var o in all)
				{
					if (o == t || (o.isTrigger && o.id < t.id) || o.go == t.go) continue;
					if (!t.attachedRigidbody && !o.attachedRigidbody) continue;
					if (!t.Overlaps(o)) continue;
					var key = (Math.Min(t.id, o.id), Math.Max(t.id, o.id));
					now.Add(key);
					string message = Engine.touching.Contains(key) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
					// Disabled behaviours get no message here, unlike Unity, which sends trigger
					// messages to disabled MonoBehaviours too.
					foreach (var (self, other) in new[] { (t, o), (o, t) })
						if (self.Queryable)
							foreach (var mb in self.gameObject.GetComponents<MonoBehaviour>())
								if (mb.enabled) Engine.Send(mb, message, other);
				}
			// Pairs that stop overlapping drop out silently, unlike Unity, which sends
			// OnTriggerExit2D.
			Engine.touching = now;
		}
	}
}
