// Stand-in for the Unity engine: the loop that a host runs. It loads a scene, runs its frames and reports the physics' contacts.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		const BindingFlags Methods = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		internal static List<GameObject> scene = new List<GameObject>();
		public static List<string> sounds = new List<string>();
		static List<Routine> routines = new List<Routine>();

		class Routine {
			public MonoBehaviour owner;
			public string name;
			public IEnumerator steps;
			public float until;
		}

		public static void Load(params GameObject[] roots)
		{
			foreach (GameObject root in scene.Where(g => g.transform.parent == null).ToArray())
				Object.Destroy(root);
			routines.Clear();
			sounds.Clear();
			foreach (GameObject root in roots)
				Add(root);
			foreach (GameObject root in roots)
				Wake(root);
		}

		public static void Frame()
		{
			Time.frames++;
			foreach (MonoBehaviour behaviour in Behaviours())
				if (!behaviour.started && Live(behaviour)) {
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			foreach (MonoBehaviour behaviour in Behaviours())
				Call(behaviour, "FixedUpdate");
			// Velocity changes only by added force: no gravity and no collision response, unlike
			// Unity, where a body with useGravity falls and solids push apart.
			foreach (Rigidbody body in scene.Select(g => g.rigidbody).Where(r => r != null && !r.isKinematic).ToArray()) {
				body.velocity += body.force * Time.deltaTime;
				body.force = Vector3.zero;
				body.transform.position += body.velocity * Time.deltaTime;
			}
			foreach (MonoBehaviour behaviour in Behaviours())
				Call(behaviour, "Update");
			foreach (Routine routine in routines.ToArray())
				if (Time.Reached(routine.until) && routines.Remove(routine))
					Resume(routine);
			Input.lastKeys = Input.keys;
		}

		/// <summary>
		/// Contacts happen only when the host calls this, unlike Unity, whose physics detects
		/// overlaps and sends these messages itself.
		/// </summary>
		public static void Collide(GameObject a, GameObject b)
		{
			if (!a.collider.enabled || !b.collider.enabled)
				return;
			bool trigger = a.collider.isTrigger || b.collider.isTrigger;
			Contact(a, b, trigger);
			Contact(b, a, trigger);
		}

		static void Contact(GameObject self, GameObject other, bool trigger)
		{
			object argument = trigger ? other.collider : new Collision { gameObject = other };
			foreach (MonoBehaviour behaviour in self.Behaviours())
				Call(behaviour, trigger ? "OnTriggerEnter" : "OnCollisionEnter", argument);
		}

		internal static void StartRoutine(MonoBehaviour owner, string name)
		{
			Resume(new Routine { owner = owner, name = name, steps = (IEnumerator)owner.GetType().GetMethod(name, Methods).Invoke(owner, null) });
		}

		internal static void StopRoutines(MonoBehaviour owner, string name)
		{
			routines.RemoveAll(r => r.owner == owner && r.name == name);
		}

		// Runs to the next yield; a routine is out of the list while it runs, so stopping its own name leaves it going.
		static void Resume(Routine routine)
		{
			if (routine.steps.MoveNext()) {
				routine.until = Time.time + ((routine.steps.Current as WaitForSeconds)?.seconds ?? 0f);
				routines.Add(routine);
			}
		}

		internal static void Add(GameObject gameObject)
		{
			scene.Add(gameObject);
			foreach (Transform child in gameObject.transform.children)
				Add(child.gameObject);
		}

		internal static void Remove(GameObject gameObject)
		{
			scene.Remove(gameObject);
			gameObject.destroyed = true;
			gameObject.components.ForEach(c => c.destroyed = true);
			foreach (Transform child in gameObject.transform.children)
				Remove(child.gameObject);
		}

		internal static void Wake(GameObject gameObject)
		{
			if (!gameObject.activeInHierarchy)
				return;
			foreach (MonoBehaviour behaviour in gameObject.Behaviours()) {
				if (!behaviour.woke) {
					behaviour.woke = true;
					Call(behaviour, "Awake");
				}
				Call(behaviour, "OnEnable");
			}
			foreach (Transform child in gameObject.transform.children.ToArray())
				Wake(child.gameObject);
		}

		internal static void Disable(GameObject gameObject)
		{
			if (!gameObject.activeInHierarchy)
				return;
			foreach (MonoBehaviour behaviour in gameObject.Behaviours())
				Call(behaviour, "OnDisable");
			foreach (Transform child in gameObject.transform.children.ToArray())
				Disable(child.gameObject);
		}

		// Sends a message to an awake behaviour of an active object, by name, with the argument where the method takes one.
		internal static void Call(MonoBehaviour behaviour, string message, object argument = null)
		{
			if (!Live(behaviour))
				return;
			MethodInfo method = behaviour.GetType().GetMethod(message, Methods);
			if (method != null)
				method.Invoke(behaviour, method.GetParameters().Length == 1 ? new[] { argument } : null);
		}

		static bool Live(MonoBehaviour behaviour) => behaviour && behaviour.woke && behaviour.gameObject.activeInHierarchy;

		static MonoBehaviour[] Behaviours() => scene.SelectMany(g => g.Behaviours()).ToArray();
	}
}
