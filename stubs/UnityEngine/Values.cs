// Stand-in for the Unity engine: values, time, input and the ray test, only what src/ calls.
using System;
using System.Linq;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 one => new Vector3(1f, 1f, 1f);
		public static Vector3 up => new Vector3(0f, 1f, 0f);

		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static float Magnitude(Vector3 vector) => MathF.Sqrt(Dot(vector, vector));
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
	}

	public struct Quaternion {
		public static Quaternion identity => new Quaternion();
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color Lerp(Color from, Color to, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
		}
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction / Vector3.Magnitude(direction);
		}

		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public struct Plane {
		Vector3 normal, point;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normal = inNormal;
			point = inPoint;
		}

		public bool Raycast(Ray ray, out float enter)
		{
			float along = Vector3.Dot(ray.direction, normal);
			enter = along == 0f ? 0f : Vector3.Dot(point - ray.origin, normal) / along;
			return enter > 0f;
		}
	}

	public static class Physics {
		/// <summary>
		/// A box around the ray's origin counts as met, unlike Unity, whose raycast misses
		/// colliders it starts inside.
		/// </summary>
		public static bool Raycast(Ray ray) => Engine.scene.Any(g => g.collider != null && g.collider.enabled && g.activeInHierarchy && Meets(ray, g.transform));

		// The ray against the box that the transform's position and localScale span.
		static bool Meets(Ray ray, Transform box)
		{
			Vector3 low = box.position - box.localScale / 2f, high = box.position + box.localScale / 2f;
			float near = 0f, far = float.MaxValue;
			return Slab(ray.origin.x, ray.direction.x, low.x, high.x, ref near, ref far)
				&& Slab(ray.origin.y, ray.direction.y, low.y, high.y, ref near, ref far)
				&& Slab(ray.origin.z, ray.direction.z, low.z, high.z, ref near, ref far);
		}

		static bool Slab(float origin, float direction, float low, float high, ref float near, ref float far)
		{
			float a = (low - origin) / direction, b = (high - origin) / direction;
			near = Math.Max(near, Math.Min(a, b));
			far = Math.Min(far, Math.Max(a, b));
			return near <= far;
		}
	}

	public static class Time {
		internal static int frames;

		/// <summary>
		/// Each frame is a fixed 0.02 seconds, unlike Unity, where deltaTime is the measured length
		/// of the last frame.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float time => frames * deltaTime;

		internal static bool Reached(float moment) => time >= moment - 0.001f;
	}

	public static class Random {
		static System.Random source = new System.Random();

		/// <summary>
		/// Never returns max, unlike Unity's float Range, which can return it.
		/// </summary>
		public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
	}

	public enum KeyCode { Space, LeftArrow, RightArrow }

	public enum TouchPhase { Began, Moved, Ended }

	public struct Touch {
		public TouchPhase phase;
		public Vector3 position;
		public int tapCount;
	}

	// The host sets keys and touches before each frame.
	public static class Input {
		public static KeyCode[] keys = new KeyCode[0];
		public static Touch[] touches = new Touch[0];
		internal static KeyCode[] lastKeys = new KeyCode[0];

		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => GetKey(key) && !lastKeys.Contains(key);
		/// <summary>
		/// Ignores the axis name and jumps straight to -1, 0 or 1, unlike Unity, which reads and
		/// smooths the named axis.
		/// </summary>
		public static float GetAxis(string axisName) => GetKey(KeyCode.LeftArrow) ? -1f : GetKey(KeyCode.RightArrow) ? 1f : 0f;
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
