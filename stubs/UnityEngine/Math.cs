// Stand-in for the Unity engine's math types: vectors, rotations, colours, rays and the random source.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-6f ? this / m : zero; } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static float Angle(Vector3 a, Vector3 b) {
			float d = a.magnitude * b.magnitude;
			return d < 1e-6f ? 0f : Mathf.Acos(Mathf.Clamp(Dot(a, b) / d, -1f, 1f)) * Mathf.Rad2Deg;
		}
		// The part of the vector that is not along the given normal.
		public static Vector3 Exclude(Vector3 excludeThis, Vector3 fromThat) {
			Vector3 n = excludeThis.normalized;
			return fromThat - n * Dot(fromThat, n);
		}
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}

		public Quaternion inverse { get { return new Quaternion(-x, -y, -z, w); } }

		static Quaternion Axis(Vector3 axis, float degrees) {
			float h = degrees * Mathf.Deg2Rad / 2f, s = Mathf.Sin(h);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, Mathf.Cos(h));
		}

		// Unity's order: z first, then x, then y.
		public static Quaternion Euler(float x, float y, float z) {
			return Axis(Vector3.up, y) * Axis(Vector3.right, x) * Axis(Vector3.forward, z);
		}
		public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }

		public Vector3 eulerAngles {
			get {
				float ex = Mathf.Asin(Mathf.Clamp(2f * (w * x - y * z), -1f, 1f));
				float ey = Mathf.Atan2(2f * (w * y + x * z), 1f - 2f * (x * x + y * y));
				float ez = Mathf.Atan2(2f * (w * z + x * y), 1f - 2f * (x * x + z * z));
				return new Vector3(Mathf.Repeat(ex * Mathf.Rad2Deg, 360f), Mathf.Repeat(ey * Mathf.Rad2Deg, 360f), Mathf.Repeat(ez * Mathf.Rad2Deg, 360f));
			}
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
		public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
			Vector3 f = forward.normalized;
			Vector3 r = Vector3.Cross(up, f).normalized;
			if (f == Vector3.zero) {
				return identity;
			}
			if (r == Vector3.zero) {
				r = Vector3.Cross(Vector3.forward, f).normalized;
			}
			Vector3 u = Vector3.Cross(f, r);
			float trace = r.x + u.y + f.z;
			Quaternion q;
			if (trace > 0f) {
				float s = Mathf.Sqrt(trace + 1f) * 2f;
				q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4f);
			}
			else if (r.x > u.y && r.x > f.z) {
				float s = Mathf.Sqrt(1f + r.x - u.y - f.z) * 2f;
				q = new Quaternion(s / 4f, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			else if (u.y > f.z) {
				float s = Mathf.Sqrt(1f + u.y - r.x - f.z) * 2f;
				q = new Quaternion((u.x + r.y) / s, s / 4f, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			else {
				float s = Mathf.Sqrt(1f + f.z - r.x - u.y) * 2f;
				q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4f, (r.y - u.x) / s);
			}
			return Normalize(q);
		}

		static Quaternion Normalize(Quaternion q) {
			float m = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
			t = Mathf.Clamp01(t);
			float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0f ? -1f : 1f;
			return Normalize(new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
			t = Mathf.Clamp01(t);
			float cos = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (cos < 0f) {
				cos = -cos;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			if (cos > 0.9995f) {
				return Lerp(a, b, t);
			}
			float angle = Mathf.Acos(cos), sa = Mathf.Sin(angle);
			float wa = Mathf.Sin((1f - t) * angle) / sa, wb = Mathf.Sin(t * angle) / sa;
			return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		}
	}

	public static class Mathf {
		public const float Rad2Deg = 57.29578f;
		public const float Deg2Rad = 0.01745329f;
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Asin(float f) { return (float)Math.Asin(f); }
		public static float Acos(float f) { return (float)Math.Acos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Repeat(float t, float length) { return t - (float)Math.Floor(t / length) * length; }
		public static float LerpAngle(float a, float b, float t) {
			float delta = Repeat(b - a, 360f);
			if (delta > 180f) {
				delta -= 360f;
			}
			return a + delta * Clamp01(t);
		}
	}

	public static class Random {
		static System.Random source = new System.Random();
		// Unity 4's seed: setting it restarts the sequence.
		public static int seed { set { source = new System.Random(value); } }
		/// <summary>
		/// NextDouble stays below 1, so value and the float Range never reach their top, while
		/// Unity documents both as inclusive of it.
		/// </summary>
		public static float value { get { return (float)source.NextDouble(); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		// The int form leaves out its upper bound, and gives min when the range is empty.
		public static int Range(int min, int max) { return max <= min ? min : source.Next(min, max); }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92f, 0.016f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	/// <summary>
	/// Only eight keys exist, numbered 0 to 7, whereas Unity's codes follow the characters, A being
	/// 97, so a KeyCode cast to or from an int differs.
	/// </summary>
	public enum KeyCode { A, D, H, J, K, L, S, W }
	/// <summary>
	/// The members are numbered 0 to 3 in order here, whereas Unity gives Force 0, Impulse 1,
	/// VelocityChange 2 and Acceleration 5, so casts to int differ.
	/// </summary>
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezeRotationX = 16, FreezeRotationZ = 64 }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute {}
	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute {}
}
