// Stand-in for the engine's GameObject (UnityEngine): components, activity, tags and lookups by name or tag.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Objects register with Engine when made and behaviours when added; tag accepts any string
	/// here, whereas Unity throws for a tag not defined in the project.
	/// </summary>
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, keep;

		public Transform transform { get; }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			active = value;
			Engine.Awaken(this);
		}

		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();

		public T AddComponent<T>() where T : Component {
			var c = (T)Add(typeof(T));
			if (c is MonoBehaviour b && activeInHierarchy) Engine.Awake(b);
			return c;
		}

		internal Component Add(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b) Engine.behaviours.Add(b);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components)
				if (c is T t) return t;
			return default;
		}

		// Self first, then the children depth-first; only objects active in the hierarchy.
		public T GetComponentInChildren<T>() {
			if (activeInHierarchy) {
				T t = GetComponent<T>();
				if (t != null) return t;
			}
			foreach (Transform child in transform.children) {
				T t = child.gameObject.GetComponentInChildren<T>();
				if (t != null) return t;
			}
			return default;
		}

		// To every enabled MonoBehaviour here that has the method, while the object is active in the hierarchy.
		public void SendMessage(string methodName, object value = null) {
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b && b && b.enabled) Engine.Send(b, methodName, value);
		}

		public static GameObject Find(string name) => Engine.objects.Find(g => g && g.name == name && g.activeInHierarchy);

		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.Find(g => g && g.tag == tag && g.activeInHierarchy);

		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.FindAll(g => g && g.tag == tag && g.activeInHierarchy).ToArray();
	}
}
