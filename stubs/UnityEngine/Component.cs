// Stand-in for the engine's Component, Behaviour and MonoBehaviour (UnityEngine): the parts a script is made of.
using System.Collections;

namespace UnityEngine {
	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public Rigidbody2D rigidbody2D => gameObject.rigidbody2D;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		// Runs the routine up to its first yield now; the frame loop goes on with it.
		public Coroutine StartCoroutine(IEnumerator routine) {
			Routine.Start(this, routine);
			return new Coroutine();
		}
	}
}
