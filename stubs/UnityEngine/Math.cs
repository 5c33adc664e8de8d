// Stand-in for UnityEngine's value types (Vector2, Vector3, Quaternion, Matrix4x4, Color, Rect,
// Ray), Mathf and Random: the members the game calls, with Unity's conventions (left-handed axes,
// Euler angles in degrees applied Z, X, then Y).
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }

		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		/// <summary>
		/// Both coordinates are compared exactly here, unlike Unity, which counts vectors closer
		/// than 1e-5 as equal.
		/// </summary>
		public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector2 v && v == this; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2; }
		public override string ToString() { return string.Format("({0:0.00}, {1:0.00})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }

		public void Set(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public Vector3 normalized
		{
			// A vector longer than 1e-6 but no longer than 1e-5 is scaled to unit length here,
			// where Unity returns zero.
			get { float m = magnitude; return m > 1e-6f ? this / m : zero; }
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return a + (b - a) * t;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && v == this; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString() { return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion Euler(float x, float y, float z)
		{
			return Axis(1, y) * Axis(0, x) * Axis(2, z);
		}

		public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }

		private static Quaternion Axis(int axis, float degrees)
		{
			float h = degrees * Mathf.Deg2Rad / 2, s = (float)Math.Sin(h);
			return new Quaternion(axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0, (float)Math.Cos(h));
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public Vector3 eulerAngles
		{
			get
			{
				// Rotation matrix entries for the Z, X, Y order: R12 = -sin x, R02 / R22 = tan y,
				// R10 / R11 = tan z.
				float r12 = 2 * (y * z - w * x), r02 = 2 * (x * z + w * y), r22 = 1 - 2 * (x * x + y * y);
				float r10 = 2 * (x * y + w * z), r11 = 1 - 2 * (x * x + z * z);
				float ex = (float)Math.Asin(Mathf.Clamp(-r12, -1, 1));
				return new Vector3(Wrap(ex), Wrap((float)Math.Atan2(r02, r22)), Wrap((float)Math.Atan2(r10, r11)));
			}
		}

		private static float Wrap(float radians)
		{
			float d = radians * Mathf.Rad2Deg % 360;
			return d < 0 ? d + 360 : d;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}
	}

	/// <summary>
	/// Column vectors, m[row, column]; GUI uses it for scale and translation.
	/// </summary>
	public struct Matrix4x4
	{
		private float[] _m;

		private float this[int r, int c]
		{
			get { return _m == null ? 0 : _m[r * 4 + c]; }
			set { if (_m == null) _m = new float[16]; _m[r * 4 + c] = value; }
		}

		/// <summary>
		/// Internal here, so only code in this assembly can read it; Unity's Matrix4x4.identity is
		/// public.
		/// </summary>
		internal static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.SetTRS(Vector3.zero, Quaternion.identity, Vector3.one);
				return m;
			}
		}

		public void SetTRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			_m = new float[16];
			Vector3[] axes = { q * new Vector3(s.x, 0, 0), q * new Vector3(0, s.y, 0), q * new Vector3(0, 0, s.z) };
			for (int c = 0; c < 3; c++)
			{
				this[0, c] = axes[c].x;
				this[1, c] = axes[c].y;
				this[2, c] = axes[c].z;
			}
			this[0, 3] = pos.x;
			this[1, 3] = pos.y;
			this[2, 3] = pos.z;
			this[3, 3] = 1;
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
				{
					float sum = 0;
					for (int k = 0; k < 4; k++)
						sum += a[i, k] * b[k, j];
					r[i, j] = sum;
				}
			return r;
		}

		/// <summary>
		/// Only x and y pass through, with the z column and the bottom row ignored; Unity's
		/// MultiplyPoint takes a Vector3 and divides by the projective w.
		/// </summary>
		internal Vector2 MultiplyPoint(Vector2 p)
		{
			return new Vector2(this[0, 0] * p.x + this[0, 1] * p.y + this[0, 3], this[1, 0] * p.x + this[1, 1] * p.y + this[1, 3]);
		}

		/// <summary>
		/// Undoes scale and translation, the only parts GUI matrices hold.
		/// </summary>
		internal Vector2 InversePoint(Vector2 p)
		{
			return new Vector2((p.x - this[0, 3]) / this[0, 0], (p.y - this[1, 3]) / this[1, 1]);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color clear { get { return new Color(0, 0, 0, 0); } }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public override string ToString() { return string.Format("RGBA({0:0.00}, {1:0.00}, {2:0.00}, {3:0.00})", r, g, b, a); }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }

		public bool Contains(Vector2 p) { return p.x >= x && p.x < xMax && p.y >= y && p.y < yMax; }

		public override string ToString() { return string.Format("{0:0} {1:0} {2:0}x{3:0}", x, y, width, height); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180), Rad2Deg = (float)(180 / Math.PI);

		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0, 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0, so every run gives the same numbers until seed is set; Unity starts from
		/// a different seed each run, and its generator gives other numbers than System.Random for
		/// the same seed.
		/// </summary>
		private static System.Random _random = new System.Random(0);
		private static int _seed;

		/// <summary>
		/// Setting the seed restarts the sequence, so runs with the same seed repeat.
		/// </summary>
		public static int seed
		{
			get { return _seed; }
			set { _seed = value; _random = new System.Random(value); }
		}

		/// <summary>
		/// The int overload excludes max; the float overload includes it.
		/// </summary>
		public static int Range(int min, int max) { return max <= min ? min : _random.Next(min, max); }

		public static float Range(float min, float max) { return min + _random.Next(1 << 24) / (float)((1 << 24) - 1) * (max - min); }
	}
}
