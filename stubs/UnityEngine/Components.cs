// Stand-in for the Unity engine: the components that src/ uses, with no physics, sound or drawing device behind them.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool isKinematic;
		internal Vector3 force;

		public void AddForce(float x, float y, float z)
		{
			force += new Vector3(x, y, z);
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
	}

	public class ParticleSystem : Component {
		public Color startColor;
		public float duration;
		float end;

		public void Play()
		{
			end = Time.time + duration;
		}

		public bool IsAlive() => !Time.Reached(end);
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Component {
		public AudioClip clip;

		public void PlayOneShot(AudioClip clip)
		{
			Engine.sounds.Add(clip.name);
		}

		/// <summary>
		/// Records the clip at once and ignores the delay, unlike Unity, which starts playback
		/// after that many seconds.
		/// </summary>
		public void PlayDelayed(float delay)
		{
			Engine.sounds.Add(clip.name);
		}
	}

	public class Light : Component {
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class Animator : Component {
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
	}

	public class Camera : Component {
		public static Camera main => Engine.scene.Find(g => g.tag == "MainCamera")?.GetComponent<Camera>();

		// Looks along +z from its position; 800 x 600 pixels, a vertical field of view of 60 degrees.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float perPixel = MathF.Tan(MathF.PI / 6f) / 300f;
			return new Ray(transform.position, new Vector3((position.x - 400f) * perPixel, (position.y - 300f) * perPixel, 1f));
		}
	}

	public class Collision {
		public GameObject gameObject;
	}
}
