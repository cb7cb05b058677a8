// Stand-in for the Unity engine: vectors, quaternions, colors and random numbers.
using System;
using System.Globalization;

namespace UnityEngine;

public struct Vector2
{
	public float x;
	public float y;

	public Vector2(float x, float y)
	{
		this.x = x;
		this.y = y;
	}

	public static Vector2 up => new Vector2(0f, 1f);
	public static Vector2 zero => new Vector2(0f, 0f);

	public static float Angle(Vector2 from, Vector2 to) => Vector3.Angle(from, to);
	public static float Distance(Vector2 a, Vector2 b) => Vector3.Distance(a, b);

	public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
	public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
	public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
	public static bool operator ==(Vector2 a, Vector2 b) => (Vector3)(a - b) == Vector3.zero;
	public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
	public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
	public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

	public override bool Equals(object other) => other is Vector2 v && x.Equals(v.x) && y.Equals(v.y);
	public override int GetHashCode() => HashCode.Combine(x, y);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
}

public struct Vector3
{
	public float x;
	public float y;
	public float z;

	public Vector3(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static Vector3 zero => new Vector3(0f, 0f, 0f);
	public static Vector3 one => new Vector3(1f, 1f, 1f);
	public static Vector3 up => new Vector3(0f, 1f, 0f);
	public static Vector3 down => new Vector3(0f, -1f, 0f);
	public static Vector3 forward => new Vector3(0f, 0f, 1f);
	public static Vector3 back => new Vector3(0f, 0f, -1f);
	public static Vector3 right => new Vector3(1f, 0f, 0f);

	public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

	public Vector3 normalized
	{
		get
		{
			float m = magnitude;
			return m > 1e-5f ? this / m : zero;
		}
	}

	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator *(float d, Vector3 a) => a * d;
	public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

	public static bool operator ==(Vector3 a, Vector3 b)
	{
		Vector3 d = a - b;
		return Dot(d, d) < 1e-10f;
	}

	public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

	public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
	public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

	public static float Angle(Vector3 from, Vector3 to)
	{
		double d = Math.Sqrt((double)Dot(from, from) * Dot(to, to));
		if (d < 1e-15)
		{
			return 0f;
		}
		return (float)(Math.Acos(Math.Clamp(Dot(from, to) / d, -1.0, 1.0)) * 180.0 / Math.PI);
	}

	public override bool Equals(object other) => other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
	public override int GetHashCode() => HashCode.Combine(x, y, z);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
}

public struct Quaternion
{
	public float x;
	public float y;
	public float z;
	public float w;

	public Quaternion(float x, float y, float z, float w)
	{
		this.x = x;
		this.y = y;
		this.z = z;
		this.w = w;
	}

	public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

	public static Quaternion AngleAxis(float degrees, Vector3 axis)
	{
		Vector3 n = axis.normalized;
		float half = degrees * MathF.PI / 360f;
		float s = MathF.Sin(half);
		return new Quaternion(n.x * s, n.y * s, n.z * s, MathF.Cos(half));
	}

	public static Quaternion Euler(float x, float y, float z) =>
		AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

	public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

	public Vector3 eulerAngles
	{
		get
		{
			// Entries of the rotation matrix, row then column.
			float r12 = 2f * (y * z - x * w);
			float r02 = 2f * (x * z + y * w);
			float r22 = 1f - 2f * (x * x + y * y);
			float r10 = 2f * (x * y + z * w);
			float r11 = 1f - 2f * (x * x + z * z);
			return new Vector3(Wrap(Math.Asin(Math.Clamp(-r12, -1f, 1f))), Wrap(Math.Atan2(r02, r22)), Wrap(Math.Atan2(r10, r11)));
		}
	}

	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
		a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
		a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
		a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

	public static Vector3 operator *(Quaternion q, Vector3 v)
	{
		var u = new Vector3(q.x, q.y, q.z);
		Vector3 t = 2f * Vector3.Cross(u, v);
		return v + q.w * t + Vector3.Cross(u, t);
	}

	static float Wrap(double radians)
	{
		float d = (float)(radians * 180.0 / Math.PI) % 360f;
		// Also turns -0 into 0.
		if (d <= 0f)
		{
			d += 360f;
		}
		return d >= 360f ? 0f : d;
	}
}

public static class Mathf
{
	public static float Abs(float f) => Math.Abs(f);
	public static int Abs(int value) => Math.Abs(value);
	public static float Floor(float f) => MathF.Floor(f);
	public static float Max(float a, float b) => Math.Max(a, b);
}

public struct Color
{
	public float r;
	public float g;
	public float b;
	public float a;

	public Color(float r, float g, float b) : this(r, g, b, 1f)
	{
	}

	public Color(float r, float g, float b, float a)
	{
		this.r = r;
		this.g = g;
		this.b = b;
		this.a = a;
	}

	public static Color white => new Color(1f, 1f, 1f);

	public static Color Lerp(Color a, Color b, float t)
	{
		t = Math.Clamp(t, 0f, 1f);
		return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
	}
}

public static class Random
{
	static readonly System.Random mRandom = new System.Random();

	/// <summary>
	/// NextDouble never gives 1, whereas Unity's Random.value may return both 0 and 1.
	/// </summary>
	public static float value => (float)mRandom.NextDouble();
	public static int Range(int min, int max) => max > min ? mRandom.Next(min, max) : min;
}
