// Stand-in for the Unity engine's maths types (no engine here): real formulas, only the members the game calls.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }

		public float magnitude { get { return MathF.Sqrt(x * x + y * y); } }
		internal float sqrMagnitude { get { return x * x + y * y; } }

		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

		public override bool Equals(object other) { return other is Vector2 v && x.Equals(v.x) && y.Equals(v.y); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		internal static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		internal static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		internal static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

		public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1E-05f ? new Vector3(x / m, y / m, z / m) : zero;
			}
		}

		public void Normalize() { this = normalized; }

		public static float Magnitude(Vector3 a) { return a.magnitude; }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static float Angle(Vector3 from, Vector3 to)
		{
			float denom = MathF.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (denom < 1E-15f) return 0f;
			float dot = Mathf.Clamp(Dot(from, to) / denom, -1f, 1f);
			return MathF.Acos(dot) * Mathf.Rad2Deg;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float dist = d.magnitude;
			if (dist <= maxDistanceDelta || dist == 0f) return target;
			return current + d * (maxDistanceDelta / dist);
		}

		public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
		{
			float curMag = current.magnitude;
			float tarMag = target.magnitude;
			if (curMag <= 1E-05f || tarMag <= 1E-05f) return MoveTowards(current, target, maxMagnitudeDelta);
			Vector3 curN = Div(current, curMag);
			Vector3 tarN = Div(target, tarMag);
			float dot = Dot(curN, tarN);
			if (dot > 1f - 1E-06f) return MoveTowards(current, target, maxMagnitudeDelta);
			Vector3 axis;
			float angle;
			if (dot < -1f + 1E-06f)
			{
				axis = Perpendicular(curN);
				angle = MathF.PI;
			}
			else
			{
				axis = Cross(curN, tarN).normalized;
				angle = MathF.Acos(dot);
			}
			float step = Math.Min(maxRadiansDelta, angle);
			Vector3 rotated = Quaternion.AngleAxis(step * Mathf.Rad2Deg, axis) * curN;
			float magDelta = tarMag - curMag;
			float newMag = magDelta > 0f ? curMag + Math.Min(magDelta, maxMagnitudeDelta) : curMag - Math.Min(-magDelta, maxMagnitudeDelta);
			return rotated * newMag;
		}

		public static void OrthoNormalize(ref Vector3 normal, ref Vector3 tangent)
		{
			normal = normal.normalized;
			if (normal.sqrMagnitude == 0f) normal = forward;
			tangent = ProjectOnPlane(tangent, normal).normalized;
			if (tangent.sqrMagnitude == 0f) tangent = Perpendicular(normal);
		}

		internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		internal static Vector3 Div(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		internal static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
		internal static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }
		internal static Vector3 ProjectOnPlane(Vector3 v, Vector3 n)
		{
			float sq = n.sqrMagnitude;
			if (sq < 1E-15f) return v;
			return v - n * (Dot(v, n) / sq);
		}

		// A unit vector at right angles to the unit vector n.
		static Vector3 Perpendicular(Vector3 n)
		{
			Vector3 p = Cross(n, Math.Abs(n.y) < 0.9f ? up : right);
			return p.normalized;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object other) { return other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion
	{
		internal float x;
		internal float y;
		internal float z;
		internal float w;

		internal Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// Degrees, each in 0..360; the inverse of Euler (rotation about Z, then X, then Y).
		public Vector3 eulerAngles
		{
			get
			{
				Quaternion q = Normalize(this);
				float m12 = 2f * (q.y * q.z - q.w * q.x);
				float ex, ey, ez;
				if (Math.Abs(m12) > 0.99999f)
				{
					ex = m12 < 0f ? MathF.PI / 2f : -MathF.PI / 2f;
					float m00 = 1f - 2f * (q.y * q.y + q.z * q.z);
					float m20 = 2f * (q.x * q.z - q.w * q.y);
					ey = MathF.Atan2(-m20, m00);
					ez = 0f;
				}
				else
				{
					ex = MathF.Asin(-m12);
					ey = MathF.Atan2(2f * (q.x * q.z + q.w * q.y), 1f - 2f * (q.x * q.x + q.y * q.y));
					ez = MathF.Atan2(2f * (q.x * q.y + q.w * q.z), 1f - 2f * (q.x * q.x + q.z * q.z));
				}
				return new Vector3(Deg360(ex * Mathf.Rad2Deg), Deg360(ey * Mathf.Rad2Deg), Deg360(ez * Mathf.Rad2Deg));
			}
			set { this = Euler(value); }
		}

		static float Deg360(float d)
		{
			d = Mathf.Repeat(d, 360f);
			return d >= 360f ? 0f : d;
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		internal static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			if (n.sqrMagnitude == 0f) return identity;
			float half = angle * Mathf.Deg2Rad * 0.5f;
			float s = MathF.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, MathF.Cos(half));
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			// A zero forward gives identity silently in this stub, while Unity also logs that the
			// look rotation viewing vector is zero.
			if (f.sqrMagnitude == 0f) return identity;
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1E-12f)
			{
				// up parallel to forward: turn +Z onto forward by the shortest way.
				Vector3 axis = Vector3.Cross(Vector3.forward, f);
				if (axis.sqrMagnitude < 1E-12f) return f.z > 0f ? identity : AngleAxis(180f, Vector3.up);
				return AngleAxis(Vector3.Angle(Vector3.forward, f), axis);
			}
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			// Rotation matrix with columns r, u, f.
			float m00 = r.x, m01 = u.x, m02 = f.x;
			float m10 = r.y, m11 = u.y, m12 = f.y;
			float m20 = r.z, m21 = u.z, m22 = f.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0f)
			{
				float s = MathF.Sqrt(trace + 1f) * 2f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = MathF.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = MathF.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = MathF.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalize(q);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float dot = Dot(a, b);
			if (dot < 0f) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); dot = -dot; }
			if (dot > 0.9995f) return LerpRaw(a, b, t);
			float theta = MathF.Acos(Math.Min(dot, 1f));
			float sinTheta = MathF.Sin(theta);
			float wa = MathF.Sin((1f - t) * theta) / sinTheta;
			float wb = MathF.Sin(t * theta) / sinTheta;
			return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			if (Dot(a, b) < 0f) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			return LerpRaw(a, b, t);
		}

		static Quaternion LerpRaw(Quaternion a, Quaternion b, float t)
		{
			float u = 1f - t;
			return Normalize(new Quaternion(a.x * u + b.x * t, a.y * u + b.y * t, a.z * u + b.z * t, a.w * u + b.w * t));
		}

		public static float Angle(Quaternion a, Quaternion b)
		{
			float dot = Math.Min(Math.Abs(Dot(a, b)), 1f);
			return dot > 0.999999f ? 0f : MathF.Acos(dot) * 2f * Mathf.Rad2Deg;
		}

		internal static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		internal static Quaternion Inverse(Quaternion q)
		{
			float n = Dot(q, q);
			if (n == 0f) return identity;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		internal static Quaternion Normalize(Quaternion q)
		{
			float m = MathF.Sqrt(Dot(q, q));
			if (m < 1E-05f) return identity;
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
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
			// v + 2w(u x v) + 2u x (u x v), u = (x, y, z)
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2f;
			return v + t * q.w + Vector3.Cross(u, t);
		}

		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

		public override bool Equals(object other) { return other is Quaternion q && x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public struct Matrix4x4
	{
		internal float m00, m01, m02, m03;
		internal float m10, m11, m12, m13;
		internal float m20, m21, m22, m23;
		internal float m30, m31, m32, m33;

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = m.m11 = m.m22 = m.m33 = 1f;
				return m;
			}
		}

		internal float this[int row, int col]
		{
			get
			{
				switch (row * 4 + col)
				{
					case 0: return m00; case 1: return m01; case 2: return m02; case 3: return m03;
					case 4: return m10; case 5: return m11; case 6: return m12; case 7: return m13;
					case 8: return m20; case 9: return m21; case 10: return m22; case 11: return m23;
					case 12: return m30; case 13: return m31; case 14: return m32; case 15: return m33;
					default: throw new IndexOutOfRangeException();
				}
			}
			set
			{
				switch (row * 4 + col)
				{
					case 0: m00 = value; break; case 1: m01 = value; break; case 2: m02 = value; break; case 3: m03 = value; break;
					case 4: m10 = value; break; case 5: m11 = value; break; case 6: m12 = value; break; case 7: m13 = value; break;
					case 8: m20 = value; break; case 9: m21 = value; break; case 10: m22 = value; break; case 11: m23 = value; break;
					case 12: m30 = value; break; case 13: m31 = value; break; case 14: m32 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException();
				}
			}
		}

		internal static Matrix4x4 Mul(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
				{
					float s = 0f;
					for (int k = 0; k < 4; k++) s += a[i, k] * b[k, j];
					r[i, j] = s;
				}
			return r;
		}

		internal static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 c0 = q * new Vector3(s.x, 0f, 0f);
			Vector3 c1 = q * new Vector3(0f, s.y, 0f);
			Vector3 c2 = q * new Vector3(0f, 0f, s.z);
			Matrix4x4 m = identity;
			m.m00 = c0.x; m.m10 = c0.y; m.m20 = c0.z;
			m.m01 = c1.x; m.m11 = c1.y; m.m21 = c1.z;
			m.m02 = c2.x; m.m12 = c2.y; m.m22 = c2.z;
			m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
			return m;
		}

		internal static Matrix4x4 Translate(Vector3 v) { return TRS(v, Quaternion.identity, Vector3.one); }
		internal static Matrix4x4 Scale(Vector3 v) { return TRS(Vector3.zero, Quaternion.identity, v); }

		internal Vector3 MultiplyPoint(Vector3 p)
		{
			float rx = m00 * p.x + m01 * p.y + m02 * p.z + m03;
			float ry = m10 * p.x + m11 * p.y + m12 * p.z + m13;
			float rz = m20 * p.x + m21 * p.y + m22 * p.z + m23;
			float rw = m30 * p.x + m31 * p.y + m32 * p.z + m33;
			// When w is 0, this stub leaves the point undivided, whereas Unity always divides by w
			// and so gives infinities or NaN there.
			return rw == 0f || rw == 1f ? new Vector3(rx, ry, rz) : new Vector3(rx / rw, ry / rw, rz / rw);
		}

		public override bool Equals(object other)
		{
			if (!(other is Matrix4x4 o)) return false;
			for (int i = 0; i < 16; i++)
				if (!this[i / 4, i % 4].Equals(o[i / 4, i % 4])) return false;
			return true;
		}

		public override int GetHashCode()
		{
			int h = 17;
			for (int i = 0; i < 16; i++) h = h * 31 + this[i / 4, i % 4].GetHashCode();
			return h;
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180.0);
		public const float Infinity = float.PositiveInfinity;
		internal const float Rad2Deg = (float)(180.0 / Math.PI);
		internal const float PI = (float)Math.PI;
		internal static readonly float Epsilon = float.Epsilon;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
		public static int Clamp(int value, int min, int max) { return value < min ? min : (value > max ? max : value); }
		public static float Clamp01(float value) { return value < 0f ? 0f : (value > 1f ? 1f : value); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float LerpAngle(float a, float b, float t) { return a + DeltaAngle(a, b) * Clamp01(t); }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Min(params float[] values)
		{
			if (values.Length == 0) return 0f;
			float m = values[0];
			for (int i = 1; i < values.Length; i++) if (values[i] < m) m = values[i];
			return m;
		}
		public static float Round(float f) { return (float)Math.Round(f); }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

		internal static float Sqrt(float f) { return MathF.Sqrt(f); }
		internal static float Floor(float f) { return MathF.Floor(f); }
		internal static float Repeat(float t, float length) { return Clamp(t - MathF.Floor(t / length) * length, 0f, length); }
		public static float DeltaAngle(float current, float target)
		{
			float d = Repeat(target - current, 360f);
			return d > 180f ? d - 360f : d;
		}
		internal static bool Approximately(float a, float b)
		{
			return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f);
		}
	}

	public struct Color
	{
		internal float r;
		internal float g;
		internal float b;
		public float a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public override bool Equals(object other) { return other is Color c && r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a); }
		public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Rect
	{
		float m_X, m_Y, m_Width, m_Height;

		public Rect(float x, float y, float width, float height) { m_X = x; m_Y = y; m_Width = width; m_Height = height; }

		public float x { get { return m_X; } set { m_X = value; } }
		public float y { get { return m_Y; } set { m_Y = value; } }
		public float width { get { return m_Width; } set { m_Width = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		internal float xMin { get { return m_X; } }
		internal float xMax { get { return m_X + m_Width; } }
		internal float yMin { get { return m_Y; } }
		internal float yMax { get { return m_Y + m_Height; } }

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}
	}

	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		internal Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

		public Vector3 center { get { return m_Center; } internal set { m_Center = value; } }
		public Vector3 size { get { return m_Extents * 2f; } internal set { m_Extents = value * 0.5f; } }
		internal Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
		public Vector3 min { get { return m_Center - m_Extents; } }
		public Vector3 max { get { return m_Center + m_Extents; } }

		internal void SetMinMax(Vector3 min, Vector3 max)
		{
			m_Extents = (max - min) * 0.5f;
			m_Center = min + m_Extents;
		}

		internal bool Contains(Vector3 p)
		{
			Vector3 lo = min, hi = max;
			return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
		}

		internal bool Intersects(Bounds b)
		{
			Vector3 lo = min, hi = max, blo = b.min, bhi = b.max;
			return lo.x <= bhi.x && hi.x >= blo.x && lo.y <= bhi.y && hi.y >= blo.y && lo.z <= bhi.z && hi.z >= blo.z;
		}

		// Slab test; distance along the ray to the entry point (0 when the ray starts inside).
		internal bool IntersectRay(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 lo = min, hi = max, o = ray.origin, d = ray.direction;
			float tMin = 0f, tMax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : (i == 1 ? o.y : o.z);
				float di = i == 0 ? d.x : (i == 1 ? d.y : d.z);
				float low = i == 0 ? lo.x : (i == 1 ? lo.y : lo.z);
				float high = i == 0 ? hi.x : (i == 1 ? hi.y : hi.z);
				if (Math.Abs(di) < 1E-12f)
				{
					if (oi < low || oi > high) return false;
					continue;
				}
				float t1 = (low - oi) / di, t2 = (high - oi) / di;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tMin) tMin = t1;
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			distance = tMin;
			return true;
		}

		internal Vector3 ClosestPoint(Vector3 p) { return Vector3.Min(Vector3.Max(p, min), max); }

		internal void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
		internal void Encapsulate(Bounds b) { SetMinMax(Vector3.Min(min, b.min), Vector3.Max(max, b.max)); }
	}

	public static class Random
	{
		static System.Random s_Rng = new System.Random();

		/// <summary>
		/// A seed here starts System.Random's sequence, so the values differ from those Unity's own
		/// generator gives for the same seed.
		/// </summary>
		internal static void InitState(int seed) { s_Rng = new System.Random(seed); }

		// 0..1, both ends included.
		public static float value { get { return (float)(s_Rng.Next(0, int.MaxValue) / (double)(int.MaxValue - 1)); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }
	}

	public sealed class AnimationCurve
	{
		readonly float[] m_Time;
		readonly float[] m_Value;
		readonly float[] m_InTangent;
		readonly float[] m_OutTangent;

		// Keys from (time, value) pairs; each key's tangents are the straight slopes to its neighbours.
		internal AnimationCurve(params float[] timeValuePairs)
		{
			int n = timeValuePairs.Length / 2;
			m_Time = new float[n];
			m_Value = new float[n];
			m_InTangent = new float[n];
			m_OutTangent = new float[n];
			for (int i = 0; i < n; i++)
			{
				m_Time[i] = timeValuePairs[2 * i];
				m_Value[i] = timeValuePairs[2 * i + 1];
			}
			for (int i = 0; i + 1 < n; i++)
			{
				float dt = m_Time[i + 1] - m_Time[i];
				float slope = dt != 0f ? (m_Value[i + 1] - m_Value[i]) / dt : 0f;
				m_OutTangent[i] = slope;
				m_InTangent[i + 1] = slope;
			}
			if (n > 1)
			{
				m_InTangent[0] = m_OutTangent[0];
				m_OutTangent[n - 1] = m_InTangent[n - 1];
			}
		}

		public float Evaluate(float time)
		{
			int n = m_Time.Length;
			if (n == 0) return 0f;
			if (time <= m_Time[0]) return m_Value[0];
			if (time >= m_Time[n - 1]) return m_Value[n - 1];
			int k = 0;
			while (k + 2 < n && time >= m_Time[k + 1]) k++;
			float dt = m_Time[k + 1] - m_Time[k];
			if (dt <= 0f) return m_Value[k + 1];
			float s = (time - m_Time[k]) / dt;
			float s2 = s * s, s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h10 = s3 - 2f * s2 + s;
			float h01 = -2f * s3 + 3f * s2;
			float h11 = s3 - s2;
			return h00 * m_Value[k] + h10 * dt * m_OutTangent[k] + h01 * m_Value[k + 1] + h11 * dt * m_InTangent[k + 1];
		}
	}

	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		internal Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		internal Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

		internal Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
	}

	public struct LayerMask
	{
		int m_Mask;

		public int value { get { return m_Mask; } internal set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }
	}
}
