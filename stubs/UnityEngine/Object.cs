// Stand-in for the Unity engine: objects, components and the transform hierarchy, only what src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object exists) => exists != null && !exists.destroyed;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject clone = source.Clone();
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			Engine.Add(clone);
			Engine.Wake(clone);
			return original is Component ? clone.components[source.components.IndexOf((Component)original)] : clone;
		}

		/// <summary>
		/// Removes at once and takes only a GameObject (a component fails the cast), unlike Unity,
		/// which destroys after the current update loop and can destroy a lone component.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject gameObject = (GameObject)obj;
			Engine.Disable(gameObject);
			gameObject.transform.parent = null;
			Engine.Remove(gameObject);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public void SetActive(bool value)
		{
			if (value == activeSelf)
				return;
			if (!value)
				Engine.Disable(this);
			activeSelf = value;
			if (value)
				Engine.Wake(this);
		}

		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour behaviour in Behaviours())
				Engine.Call(behaviour, methodName, value);
		}

		internal MonoBehaviour[] Behaviours() => components.OfType<MonoBehaviour>().ToArray();

		internal GameObject Clone()
		{
			GameObject clone = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			clone.transform.local = transform.local;
			clone.transform.rotation = transform.rotation;
			clone.transform.localScale = transform.localScale;
			// Components are shallow copies, so a field pointing into the source's hierarchy still
			// points there, unlike Unity, which redirects such references to the clone.
			foreach (Component part in components.Where(c => !(c is Transform))) {
				Component copy = part.Copy();
				copy.gameObject = clone;
				clone.components.Add(copy);
			}
			foreach (Transform child in transform.children)
				child.gameObject.Clone().transform.Attach(clone.transform);
			return clone;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Renderer renderer => gameObject.renderer;
		public Collider collider => gameObject.collider;
		public AudioSource audio => GetComponent<AudioSource>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal Component Copy() => (Component)MemberwiseClone();
	}

	public class MonoBehaviour : Component {
		internal bool woke, started;

		public void StartCoroutine(string methodName) => Engine.StartRoutine(this, methodName);

		public void StopCoroutine(string methodName) => Engine.StopRoutines(this, methodName);

		public static void print(object message) => Console.WriteLine(message);
	}

	public class Transform : Component {
		internal Vector3 local;
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Quaternion rotation;
		public Vector3 localScale = Vector3.one;

		public Vector3 position {
			// Adds the local offset to the parent's position, ignoring the parent's rotation and
			// scale, which Unity applies.
			get => parentTransform == null ? local : parentTransform.position + local;
			set => local = parentTransform == null ? value : value - parentTransform.position;
		}

		public Transform parent {
			get => parentTransform;
			set {
				Vector3 world = position;
				Attach(value);
				position = world;
			}
		}

		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		public Transform Find(string name) => children.Find(child => child.name == name);

		public Transform FindChild(string name) => Find(name);

		internal void Attach(Transform newParent)
		{
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
		}
	}
}
