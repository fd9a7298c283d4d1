// Part of the engine stand-in (UnityEngine): the physics step and picking that the player loop and host call (not a Unity class).
// Step integrates velocity and gravity of the rigidbodies, pushes overlapping solid colliders apart and sends
// OnCollisionEnter/Exit(2D) and OnTriggerEnter/Exit(2D) to the objects' scripts. 3D shapes are world boxes, 2D shapes convex outlines.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Each Step moves the bodies by their velocity, then finds this step's contacts pair by pair
	/// and compares them with the touching table kept from the previous step, so Enter goes out for
	/// new pairs and Exit for lost ones; unlike Unity, no Stay messages are sent, bodies have no
	/// mass, rotation, friction or bounce, and only 2D bodies fall asleep.
	/// </summary>
	public static class StandInPhysics
	{
		const float ContactOffset = 0.01f;
		const float SleepSpeed = 0.01f;
		const float TimeToSleep = 0.5f;

		class Contact
		{
			public Component a, b;
			public Vector3 normal;      // towards a
			public float depth;
			public Vector3 point;
			public Vector3 relativeVelocity;
			public bool trigger;
		}

		// Pairs touching after the last step, by collider instance ids.
		static readonly Dictionary<(int, int), Contact> touching = new Dictionary<(int, int), Contact>();

		/// <summary>One fixed step: integrate bodies, resolve overlaps, send enter/exit messages.</summary>
		public static void Step(float dt)
		{
			List<GameObject> live = StandIn.AllObjects.Where(g => g.activeInHierarchy).ToList();

			Rigidbody2D[] bodies2D = live.SelectMany(g => g.GetComponents<Rigidbody2D>()).ToArray();
			foreach (Rigidbody2D body in bodies2D)
			{
				if (body.sleeping) continue;
				if (!body.isKinematic) body.v += Physics2D.gravity * body.gravityScale * dt;
				body.position += body.v * dt;
			}
			foreach (Rigidbody body in live.SelectMany(g => g.GetComponents<Rigidbody>()))
			{
				// Gravity reaches every non-kinematic Rigidbody here with no useGravity or drag
				// check, unlike Unity, where a body with useGravity off does not fall.
				if (!body.isKinematic) body.velocity += Physics.gravity * dt;
				body.transform.position += body.velocity * dt;
			}

			var now = new Dictionary<(int, int), Contact>();
			// Lowest first, so a stack settles from the bottom up in one pass.
			Collider2D[] colliders2D = live.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).OrderBy(c => c.transform.position.y).ToArray();
			Rigidbody2D[] owners2D = colliders2D.Select(Body).ToArray();
			Rect[] near2D = colliders2D.Select(c => Around(c.WorldParts())).ToArray();
			for (int i = 0; i < colliders2D.Length; i++)
				for (int j = i + 1; j < colliders2D.Length; j++)
				{
					if (owners2D[i] == null && owners2D[j] == null || !near2D[i].Overlaps(near2D[j])) continue;
					Contact c = Touch2D(colliders2D[i], colliders2D[j], owners2D[i], owners2D[j]);
					if (c != null) now[Physics2D.Key(c.a, c.b)] = c;
				}
			Collider[] colliders3D = live.SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToArray();
			Rigidbody[] owners3D = colliders3D.Select(Body).ToArray();
			for (int i = 0; i < colliders3D.Length; i++)
				for (int j = i + 1; j < colliders3D.Length; j++)
				{
					if (owners3D[i] == null && owners3D[j] == null) continue;
					Contact c = Touch3D(colliders3D[i], colliders3D[j], owners3D[i], owners3D[j]);
					if (c != null) now[Physics2D.Key(c.a, c.b)] = c;
				}

			// A body that stays still for a while goes to sleep, as in the engine.
			foreach (Rigidbody2D body in bodies2D)
			{
				if (body.sleeping) continue;
				body.stillTime = body.v.magnitude < SleepSpeed ? body.stillTime + dt : 0f;
				if (body.stillTime >= TimeToSleep) body.Sleep();
			}

			foreach (var entry in now)
				if (!touching.ContainsKey(entry.Key)) Send(entry.Value, "Enter");
			foreach (var entry in touching)
				if (!now.ContainsKey(entry.Key) && Present(entry.Value.a) && Present(entry.Value.b)) Send(entry.Value, "Exit");
			touching.Clear();
			foreach (var entry in now) touching[entry.Key] = entry.Value;
		}

		static bool Present(Component c)
		{
			if (c == null || !c.gameObject.activeInHierarchy) return false;
			return c is Collider c3 ? c3.enabled : ((Collider2D)c).enabled;
		}

		static Rigidbody2D Body(Collider2D c) { return c.GetComponentInParent<Rigidbody2D>(); }
		static Rigidbody Body(Collider c) { return c.GetComponentInParent<Rigidbody>(); }

		// The outline's box, widened by what a body may move in a step's resolution.
		static Rect Around(List<Vector2[]> parts)
		{
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			foreach (Vector2[] part in parts)
				foreach (Vector2 v in part) { x0 = Mathf.Min(x0, v.x); y0 = Mathf.Min(y0, v.y); x1 = Mathf.Max(x1, v.x); y1 = Mathf.Max(y1, v.y); }
			const float margin = 0.25f;
			return new Rect(x0 - margin, y0 - margin, x1 - x0 + 2f * margin, y1 - y0 + 2f * margin);
		}

		static Contact Touch2D(Collider2D a, Collider2D b, Rigidbody2D ra, Rigidbody2D rb)
		{
			if (ra == rb && ra != null || a.gameObject == b.gameObject || Physics2D.ignored.Contains(Physics2D.Key(a, b))) return null;
			bool trigger = a.isTrigger || b.isTrigger;
			bool dynA = ra != null && !ra.isKinematic, dynB = rb != null && !rb.isKinematic;
			if (trigger ? ra == null && rb == null : !dynA && !dynB) return null;

			Contact best = null;
			foreach (Vector2[] p in a.WorldParts())
				foreach (Vector2[] q in b.WorldParts())
				{
					if (!Separation(p, q, out Vector2 n, out float depth) || best != null && depth <= best.depth) continue;
					best = new Contact { a = a, b = b, normal = n, depth = depth, point = OverlapCenter(p, q), trigger = trigger };
				}
			if (best == null) return null;
			Vector2 va = ra != null ? ra.velocity : Vector2.zero, vb = rb != null ? rb.velocity : Vector2.zero;
			best.relativeVelocity = va - vb;
			if (trigger) return best;

			// A new contact wakes both bodies; one that another body moves into wakes a sleeping one.
			bool fresh = !touching.ContainsKey(Physics2D.Key(a, b));
			if (dynA && (fresh || ra.sleeping && Vector2.Dot(vb, best.normal) > 0f)) ra.WakeUp();
			if (dynB && (fresh || rb.sleeping && Vector2.Dot(va, best.normal) < 0f)) rb.WakeUp();
			bool moveA = dynA && !ra.sleeping, moveB = dynB && !rb.sleeping;
			Vector2 normal = best.normal;
			// Of two moving bodies, one resting on the other is the one pushed, as if the lower stood still.
			if (moveA && moveB && Mathf.Abs(normal.y) > 0.5f)
			{
				// Unity's solver pushes both bodies apart here, while this stub leaves the lower
				// one where it is.
				if (normal.y > 0f) moveB = false; else moveA = false;
			}
			if (best.depth > 0f && (moveA || moveB))
			{
				// The overlap is split evenly between two moving bodies whatever their masses,
				// whereas Unity weighs the push by mass.
				float share = moveA && moveB ? 0.5f : 1f;
				if (moveA) ra.position += normal * (best.depth * share);
				if (moveB) rb.position -= normal * (best.depth * share);
			}
			// What moves into the other loses that part of their relative velocity.
			Vector2 vOtherA = rb != null ? rb.v : Vector2.zero, vOtherB = ra != null ? ra.v : Vector2.zero;
			// Only the part of the velocity along the normal is removed; there is no friction or
			// bounce, as a physics material would give in Unity.
			if (moveA && moveB)
			{
				float approach = Vector2.Dot(ra.v - rb.v, normal);
				if (approach < 0f) { ra.v -= normal * (approach * 0.5f); rb.v += normal * (approach * 0.5f); }
			}
			else if (moveA && Vector2.Dot(ra.v - vOtherA, normal) < 0f) ra.v -= normal * Vector2.Dot(ra.v - vOtherA, normal);
			else if (moveB && Vector2.Dot(rb.v - vOtherB, normal) > 0f) rb.v -= normal * Vector2.Dot(rb.v - vOtherB, normal);
			return best;
		}

		// Separating-axis test of two convex outlines (a segment is one); the normal points from q to p.
		static bool Separation(Vector2[] p, Vector2[] q, out Vector2 normal, out float depth)
		{
			normal = Vector2.zero;
			depth = float.MaxValue;
			Vector2 between = Centroid(p) - Centroid(q);
			foreach (Vector2[] shape in new[] { p, q })
				for (int i = 0; i < shape.Length; i++)
				{
					if (shape.Length == 2 && i == 1) break;
					Vector2 edge = shape[(i + 1) % shape.Length] - shape[i];
					if (edge.magnitude < 1e-6f) continue;
					Vector2 axis = new Vector2(-edge.y, edge.x) / edge.magnitude;
					Project(p, axis, out float minP, out float maxP);
					Project(q, axis, out float minQ, out float maxQ);
					float overlap = Mathf.Min(maxP, maxQ) - Mathf.Max(minP, minQ);
					if (overlap < -ContactOffset) return false;
					if (overlap < depth)
					{
						depth = overlap;
						normal = Vector2.Dot(between, axis) >= 0f ? axis : -axis;
					}
				}
			return depth != float.MaxValue;
		}

		static void Project(Vector2[] shape, Vector2 axis, out float min, out float max)
		{
			min = float.MaxValue; max = float.MinValue;
			foreach (Vector2 v in shape) { float d = Vector2.Dot(v, axis); min = Mathf.Min(min, d); max = Mathf.Max(max, d); }
		}

		static Vector2 Centroid(Vector2[] shape)
		{
			Vector2 sum = Vector2.zero;
			foreach (Vector2 v in shape) sum += v;
			return sum / shape.Length;
		}

		static Vector2 OverlapCenter(Vector2[] p, Vector2[] q)
		{
			Project(p, Vector2.right, out float px0, out float px1); Project(q, Vector2.right, out float qx0, out float qx1);
			Project(p, Vector2.up, out float py0, out float py1); Project(q, Vector2.up, out float qy0, out float qy1);
			return new Vector2((Mathf.Max(px0, qx0) + Mathf.Min(px1, qx1)) * 0.5f, (Mathf.Max(py0, qy0) + Mathf.Min(py1, qy1)) * 0.5f);
		}

		static Contact Touch3D(Collider a, Collider b, Rigidbody ra, Rigidbody rb)
		{
			if (ra == rb && ra != null || a.gameObject == b.gameObject) return null;
			bool trigger = a.isTrigger || b.isTrigger;
			bool dynA = ra != null && !ra.isKinematic, dynB = rb != null && !rb.isKinematic;
			if (trigger ? ra == null && rb == null : !dynA && !dynB) return null;

			Bounds ba = a.bounds, bb = b.bounds;
			Vector3 overlap = new Vector3(
				Mathf.Min(ba.max.x, bb.max.x) - Mathf.Max(ba.min.x, bb.min.x),
				Mathf.Min(ba.max.y, bb.max.y) - Mathf.Max(ba.min.y, bb.min.y),
				Mathf.Min(ba.max.z, bb.max.z) - Mathf.Max(ba.min.z, bb.min.z));
			if (overlap.x < -ContactOffset || overlap.y < -ContactOffset || overlap.z < -ContactOffset) return null;
			Vector3 between = ba.center - bb.center, normal;
			float depth;
			if (overlap.x <= overlap.y && overlap.x <= overlap.z) { depth = overlap.x; normal = new Vector3(between.x >= 0f ? 1f : -1f, 0f, 0f); }
			else if (overlap.y <= overlap.z) { depth = overlap.y; normal = new Vector3(0f, between.y >= 0f ? 1f : -1f, 0f); }
			else { depth = overlap.z; normal = new Vector3(0f, 0f, between.z >= 0f ? 1f : -1f); }
			Vector3 lo = new Vector3(Mathf.Max(ba.min.x, bb.min.x), Mathf.Max(ba.min.y, bb.min.y), Mathf.Max(ba.min.z, bb.min.z));
			Vector3 hi = new Vector3(Mathf.Min(ba.max.x, bb.max.x), Mathf.Min(ba.max.y, bb.max.y), Mathf.Min(ba.max.z, bb.max.z));
			Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
			// One contact point, the centre of the overlapping box, is reported, where Unity may
			// report several.
			var contact = new Contact { a = a, b = b, normal = normal, depth = depth, point = (lo + hi) * 0.5f, relativeVelocity = va - vb, trigger = trigger };
			if (trigger) return contact;

			if (depth > 0f)
			{
				float share = dynA && dynB ? 0.5f : 1f;
				if (dynA) ra.transform.position += normal * (depth * share);
				if (dynB) rb.transform.position -= normal * (depth * share);
			}
			if (dynA && dynB)
			{
				float approach = Vector3.Dot(ra.velocity - rb.velocity, normal);
				if (approach < 0f) { ra.velocity -= normal * (approach * 0.5f); rb.velocity += normal * (approach * 0.5f); }
			}
			else if (dynA && Vector3.Dot(ra.velocity, normal) < 0f) ra.velocity -= normal * Vector3.Dot(ra.velocity, normal);
			else if (dynB && Vector3.Dot(rb.velocity, normal) > 0f) rb.velocity -= normal * Vector3.Dot(rb.velocity, normal);
			return contact;
		}

		// Enter/Exit to the scripts on both sides (and on a body's object when the collider sits on a child).
		static void Send(Contact c, string phase)
		{
			bool is2D = c.a is Collider2D;
			string name = (c.trigger ? "OnTrigger" : "OnCollision") + phase + (is2D ? "2D" : "");
			SendTo(c, c.a, c.b, 1f, name, is2D);
			SendTo(c, c.b, c.a, -1f, name, is2D);
		}

		static void SendTo(Contact c, Component self, Component other, float sign, string name, bool is2D)
		{
			object arg;
			if (c.trigger) arg = other;
			else if (is2D)
				arg = new Collision2D
				{
					collider = (Collider2D)other, otherCollider = (Collider2D)self, relativeVelocity = c.relativeVelocity * sign,
					contacts = new[] { new ContactPoint2D { point = c.point, normal = c.normal * sign, collider = (Collider2D)other, otherCollider = (Collider2D)self } }
				};
			else
				arg = new Collision
				{
					collider = (Collider)other, relativeVelocity = c.relativeVelocity * sign,
					contacts = new[] { new ContactPoint { point = c.point, normal = c.normal * sign, thisCollider = (Collider)self, otherCollider = (Collider)other } }
				};
			GameObject go = self.gameObject;
			if (go == null || go.destroyed) return;
			StandIn.Message(go, name, arg);
			Component body = is2D ? (Component)Body((Collider2D)self) : Body((Collider)self);
			if (body != null && body.gameObject != go) StandIn.Message(body.gameObject, name, arg);
		}

		/// <summary>Nearest 3D collider that the ray enters within maxDistance; colliders the ray starts inside are not hit.</summary>
		internal static bool Raycast(Ray ray, float maxDistance, int layerMask, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			float best = maxDistance;
			foreach (GameObject g in StandIn.AllObjects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0))
				foreach (Collider c in g.GetComponents<Collider>())
				{
					if (!c.enabled) continue;
					Bounds b = c.bounds;
					// The hit test uses the collider's world box rather than its real shape as in
					// Unity, so a sphere or mesh collider is also hit near its box corners.
					if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > best) continue;
					best = d;
					hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
				}
			return hit.collider != null;
		}

		// Nearest 2D collider whose outline holds the point where the ray crosses the collider's z plane (edges are not hit).
		static bool Raycast2D(Ray ray, float maxDistance, int layerMask, out Collider2D found, out float distance)
		{
			found = null;
			distance = maxDistance;
			if (Mathf.Abs(ray.direction.z) < 1e-6f) return false;
			foreach (GameObject g in StandIn.AllObjects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0))
				foreach (Collider2D c in g.GetComponents<Collider2D>())
				{
					if (!c.enabled || c is EdgeCollider2D) continue;
					float d = (c.transform.position.z - ray.origin.z) / ray.direction.z;
					if (d < 0f || d > distance) continue;
					Vector2 point = ray.GetPoint(d);
					if (!c.WorldParts().Any(part => Inside(part, point))) continue;
					found = c;
					distance = d;
				}
			return found != null;
		}

		internal static bool Inside(Vector2[] polygon, Vector2 point)
		{
			bool pos = false, neg = false;
			for (int i = 0; i < polygon.Length; i++)
			{
				Vector2 a = polygon[i], b = polygon[(i + 1) % polygon.Length];
				float cross = (b.x - a.x) * (point.y - a.y) - (b.y - a.y) * (point.x - a.x);
				if (cross > 0f) pos = true;
				if (cross < 0f) neg = true;
			}
			return !(pos && neg);
		}

		/// <summary>
		/// The object whose collider (3D or 2D, triggers too) a ray through the screen point (pixels, y up) hits first,
		/// asking the on-screen cameras from the highest depth down; null when none is hit.
		/// </summary>
		public static GameObject PickObject(Vector2 screenPoint)
		{
			foreach (Camera cam in Camera.allCameras.Where(c => c.targetTexture == null).OrderByDescending(c => c.depth))
			{
				if (!cam.pixelRect.Contains(screenPoint)) continue;
				Ray ray = cam.ScreenPointToRay(screenPoint);
				int mask = cam.cullingMask & ~(1 << 2);  // not the Ignore Raycast layer
				Raycast(ray, float.MaxValue, mask, out RaycastHit hit);
				Raycast2D(ray, float.MaxValue, mask, out Collider2D hit2D, out float distance2D);
				if (hit2D != null && (hit.collider == null || distance2D < hit.distance)) return hit2D.gameObject;
				if (hit.collider != null) return hit.collider.gameObject;
			}
			return null;
		}
	}
}
