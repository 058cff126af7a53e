// Stand-in for the Unity engine: the value types and small helpers that the game's scripts use.
using System;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y){ this.x = x; this.y = y; }

		public static Vector2 Lerp(Vector2 a, Vector2 b, float t){
			t = Mathf.Clamp01(t);
			return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}

		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3 {
		public float x, y, z;

		public static Vector3 zero => new Vector3(0, 0, 0);

		public Vector3(float x, float y, float z = 0){ this.x = x; this.y = y; this.z = z; }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t){
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		// Like Unity's: equal within 1e-5; Equals stays exact.
		public static bool operator ==(Vector3 a, Vector3 b){ Vector3 d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
	}

	public struct Color {
		public float r, g, b, a;

		public static Color white => new Color(1, 1, 1);
		public static Color black => new Color(0, 0, 0);

		public Color(float r, float g, float b, float a = 1){ this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color Lerp(Color a, Color b, float t){
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		// Like Unity's: equal within 1e-5; Equals stays exact.
		public static bool operator ==(Color x, Color y){
			float r = x.r - y.r, g = x.g - y.g, b = x.b - y.b, a = x.a - y.a;
			return r * r + g * g + b * b + a * a < 1e-10f;
		}
		public static bool operator !=(Color x, Color y) => !(x == y);
		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	/// <summary>
	/// This stub's Quaternion holds no components, so identity is an empty value, unlike Unity's,
	/// which is x, y, z 0 and w 1.
	/// </summary>
	public struct Quaternion {
		public static Quaternion identity => new Quaternion();
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height){ this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf {
		public static float Clamp01(float value) => value < 0 ? 0 : value > 1 ? 1 : value;

		public static float PingPong(float t, float length){
			float repeated = t - MathF.Floor(t / (length * 2)) * length * 2;
			return length - MathF.Abs(repeated - length);
		}
	}

	public static class Random {
		static readonly System.Random generator = new System.Random();

		/// <summary>An int from min up to, not including, max.</summary>
		public static int Range(int min, int max) => generator.Next(min, max);
	}

	public static class Time {
		/// <summary>The simulated clock, in seconds.</summary>
		public static float time => (float)Engine.time;
	}

	public static class Debug {
		/// <summary>
		/// Writes to standard output beside the "plays" lines, unlike Unity, which sends it to its
		/// own console and log.
		/// </summary>
		public static void Log(object message) => Console.WriteLine(message);
	}
}
