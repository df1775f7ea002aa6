// Stand-in for the Unity engine's physics: plain bodies, colliders as boxes, raycasts against boxes.
using System.Collections.Generic;

namespace UnityEngine {
	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;
		// Stored, not enforced.
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
			if (mode == ForceMode.Force || mode == ForceMode.Impulse) {
				force = force / mass;
			}
			velocity += mode == ForceMode.Force || mode == ForceMode.Acceleration ? force * Time.deltaTime : force;
		}
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
	}

	public abstract class Collider : Behaviour {
		public bool isTrigger;
		public Vector3 center;
		internal abstract Vector3 HalfSize();

		// Axis-aligned world bounds.
		internal void Bounds(out Vector3 min, out Vector3 max) {
			Vector3 s = transform.lossyScale, h = HalfSize(), c = transform.TransformPoint(center);
			Vector3 e = new Vector3(Mathf.Abs(h.x * s.x), Mathf.Abs(h.y * s.y), Mathf.Abs(h.z * s.z));
			min = c - e;
			max = c + e;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;
		internal override Vector3 HalfSize() { return size / 2f; }
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;
		internal override Vector3 HalfSize() { return Vector3.one * radius; }
	}

	public class CapsuleCollider : Collider {
		public float radius = 0.5f, height = 2f;
		internal override Vector3 HalfSize() { return new Vector3(radius, Mathf.Max(height / 2f, radius), radius); }
	}

	public class ConstantForce : Behaviour {}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, ~4); }

		// Tests the enabled box colliders on the layers of the mask; a box that holds the origin is not hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) {
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Host.LiveColliders()) {
				BoxCollider box = c as BoxCollider;
				if (box == null || ((1 << c.gameObject.layer) & layerMask) == 0) {
					continue;
				}
				Vector3 min, max;
				box.Bounds(out min, out max);
				float enter = float.MinValue, exit = float.MaxValue;
				Vector3 normal = Vector3.zero;
				bool miss = false;
				for (int axis = 0; axis < 3 && !miss; axis++) {
					float o = Get(ray.origin, axis), d = Get(ray.direction, axis), lo = Get(min, axis), hi = Get(max, axis);
					if (Mathf.Abs(d) < 1e-6f) {
						miss = o < lo || o > hi;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					if (Mathf.Min(t1, t2) > enter) {
						enter = Mathf.Min(t1, t2);
						normal = Vector3.zero;
						Set(ref normal, axis, d > 0f ? -1f : 1f);
					}
					exit = Mathf.Min(exit, Mathf.Max(t1, t2));
				}
				if (!miss && enter >= 0f && enter <= exit && enter <= distance && (!found || enter < hitInfo.distance)) {
					found = true;
					hitInfo = new RaycastHit { point = ray.origin + ray.direction * enter, normal = normal, distance = enter, collider = c };
				}
			}
			return found;
		}

		static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }
		static void Set(ref Vector3 v, int axis, float value) {
			if (axis == 0) { v.x = value; } else if (axis == 1) { v.y = value; } else { v.z = value; }
		}

		// One fixed step: bodies move by their velocity and come to rest on the top of a solid box under them,
		// where the default friction (0.6) slows their sliding.
		internal static void Step(List<Collider> colliders) {
			float dt = Time.deltaTime;
			foreach (GameObject go in Host.objects.ToArray()) {
				Rigidbody body = go.GetComponent<Rigidbody>();
				if (body == null || body.isKinematic || !go.activeInHierarchy) {
					continue;
				}
				if (body.useGravity) {
					body.velocity += gravity * dt;
				}
				Vector3 before = go.transform.position, after = before + body.velocity * dt;
				foreach (Collider c in colliders) {
					if (!(c is BoxCollider) || c.isTrigger || Host.Root(c.transform) == Host.Root(go.transform)) {
						continue;
					}
					Vector3 min, max;
					c.Bounds(out min, out max);
					if (after.x >= min.x && after.x <= max.x && after.z >= min.z && after.z <= max.z && after.y < max.y && before.y >= max.y - 0.05f) {
						after.y = max.y;
						Vector3 slide = new Vector3(body.velocity.x, 0f, body.velocity.z);
						slide = slide.normalized * Mathf.Max(0f, slide.magnitude - 0.6f * -gravity.y * dt);
						body.velocity = new Vector3(slide.x, Mathf.Max(body.velocity.y, 0f), slide.z);
					}
				}
				go.transform.position = after;
			}
		}
	}
}
