// Stand-in for the Unity engine's maths (UnityEngine): vectors, quaternions, colours, Mathf with Perlin
// noise, and Random.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 down => new Vector3(0, -1, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		const float Deg = 180f / (float)Math.PI;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		// Unity's order: z first, then x, then y.
		public static Quaternion Euler(Vector3 e) => Axis(new Vector3(0, 1, 0), e.y) * Axis(new Vector3(1, 0, 0), e.x) * Axis(new Vector3(0, 0, 1), e.z);

		static Quaternion Axis(Vector3 a, float degrees)
		{
			float s = (float)Math.Sin(degrees / Deg / 2);
			return new Quaternion(a.x * s, a.y * s, a.z * s, (float)Math.Cos(degrees / Deg / 2));
		}

		public Vector3 eulerAngles => new Vector3(
			Wrap(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
			Wrap(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
			Wrap(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));

		static float Wrap(double radians) => ((float)(radians * Deg) + 360) % 360;

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp(t, 0, 1);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			float wa = 1 - t, wb = t;
			if (dot < 0.9995f)
			{
				double angle = Math.Acos(dot);
				wa = (float)(Math.Sin(wa * angle) / Math.Sin(angle));
				wb = (float)(Math.Sin(wb * angle) / Math.Sin(angle));
			}
			Quaternion q = new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
			float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new Color(1, 1, 1);
		public static Color black => new Color(0, 0, 0);
		public static Color red => new Color(1, 0, 0);

		public static Color Lerp(Color x, Color y, float t)
		{
			t = Mathf.Clamp(t, 0, 1);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}
	}

	public static class ColorUtility
	{
		/// <summary>#RRGGBB or #RRGGBBAA.</summary>
		public static bool TryParseHtmlString(string html, out Color color)
		{
			color = new Color();
			// The short #RGB and #RGBA forms and colour names such as red give false in this stub,
			// unlike Unity, which accepts them.
			if (html == null || !html.StartsWith("#") || (html.Length != 7 && html.Length != 9)
				|| !uint.TryParse(html.Substring(1), NumberStyles.HexNumber, null, out uint v))
				return false;
			if (html.Length == 7)
				v = v << 8 | 0xFF;
			color = new Color((v >> 24) / 255f, (v >> 16 & 0xFF) / 255f, (v >> 8 & 0xFF) / 255f, (v & 0xFF) / 255f);
			return true;
		}
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static float Abs(float f) => Math.Abs(f);

		static readonly int[] perm = Enumerable.Range(0, 256).OrderBy(i => (i * 7919 + 13) % 257).ToArray();

		/// <summary>2D gradient noise, 0..1.</summary>
		public static float PerlinNoise(float x, float y)
		{
			int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y);
			float xf = x - xi, yf = y - yi;
			float u = Fade(xf), v = Fade(yf);
			float n = Lerp(Lerp(Grad(xi, yi, xf, yf), Grad(xi + 1, yi, xf - 1, yf), u),
				Lerp(Grad(xi, yi + 1, xf, yf - 1), Grad(xi + 1, yi + 1, xf - 1, yf - 1), u), v);
			// The result is clamped to 0..1 here, whereas Unity's own Perlin noise may come out
			// slightly below 0 or above 1.
			return Clamp((n + 1) / 2, 0, 1);
		}

		static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);

		// One of four diagonal gradients at each lattice point.
		static float Grad(int xi, int yi, float x, float y)
		{
			int h = perm[(perm[xi & 255] + yi) & 255];
			return ((h & 1) == 0 ? x : -x) + ((h & 2) == 0 ? y : -y);
		}
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>
		/// Unity's float Range includes max; NextDouble stays below 1, so here max comes out only
		/// through float rounding.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

		/// <summary>The upper bound is excluded.</summary>
		public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
	}
}
