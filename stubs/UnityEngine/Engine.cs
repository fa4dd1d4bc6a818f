// Stand-in control of the engine's player loop (UnityEngine): scenes, frames, messages, destroys; host and tests drive it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<(string name, bool additive)> pendingLoads = new List<(string, bool)>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static double fixedTime;

		public static bool QuitRequested;
		public static event Action<string> SceneLoaded;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void LoadScene(string name) { Application.LoadLevel(name); }

		internal static void QueueLoad(string name, bool additive) {
			if (!scenes.ContainsKey(name)) throw new ArgumentException("No scene named " + name);
			pendingLoads.Add((name, additive));
		}

		// One frame of 1/60 s unscaled time.
		public static void Frame() {
			Time.frameCount++;
			Time.real += Time.frameTime;
			Time.now += Time.deltaTime;
			Input.NextFrame();
			fixedTime += Time.frameTime * Time.timeScale;
			while (fixedTime >= Time.fixedDeltaTime - 1e-6) {
				fixedTime -= Time.fixedDeltaTime;
				StartPending();
				Time.inFixedStep = true;
				Each("FixedUpdate");
				Physics2D.Simulate(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			StartPending();
			Each("Update");
			Routine.RunAll();
			Animator.UpdateAll();
			Each("LateUpdate");
			while (pendingDestroy.Count > 0) {
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
			while (pendingLoads.Count > 0) {
				(string name, bool additive) = pendingLoads[0];
				if (!additive) {
					foreach (GameObject g in objects.ToArray())
						if (g.transform.parentT == null && !g.keep) DestroyNow(g);
					Application.loadedLevelName = name;
				}
				scenes[name]();
				pendingLoads.RemoveAt(0);
				SceneLoaded?.Invoke(name);
			}
			objects.RemoveAll(g => g.dead);
			behaviours.RemoveAll(b => b.dead);
		}

		static void StartPending() {
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.started && Live(b)) {
					b.started = true;
					Send(b, "Start", null);
				}
		}

		static bool Live(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

		static void Each(string method) {
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && Live(b)) Send(b, method, null);
		}

		// Destroys every object at once (no messages) and sets the engine back to its start; layer names and SceneLoaded handlers stay.
		public static void Reset() {
			objects.ForEach(Kill);
			objects.Clear();
			behaviours.Clear();
			pendingDestroy.Clear();
			pendingLoads.Clear();
			scenes.Clear();
			Routine.all.Clear();
			QuitRequested = false;
			fixedTime = 0;
			Application.loadedLevelName = "";
			Time.Reset();
			Input.Reset();
			Random.Reseed();
			Physics2D.Reset();
			Animator.Reset();
		}

		// Runs when an object may have become active in the hierarchy: Awake for its behaviours not yet awake.
		internal static void Awaken(GameObject g) {
			if (!g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour b && !b.awoken && b) Awake(b);
			foreach (Transform child in g.transform.children.ToArray()) Awaken(child.gameObject);
		}

		internal static void Awake(MonoBehaviour b) {
			b.awoken = true;
			Send(b, "Awake", null);
		}

		// OnDestroy goes to every behaviour that was awake, active or not; a GameObject takes its children along.
		static void DestroyNow(Object o) {
			if (!o) return;
			if (o is GameObject g) {
				var all = new List<GameObject>();
				Collect(g, all);
				foreach (GameObject each in all)
					foreach (Component c in each.components.ToArray())
						if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy", null);
				g.transform.parentT?.children.Remove(g.transform);
				g.transform.parentT = null;
				all.ForEach(Kill);
			} else if (o is Component c) {
				if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy", null);
				c.dead = true;
				c.gameObject.components.Remove(c);
			} else o.dead = true;
		}

		// Marks the object and its components destroyed.
		static void Kill(GameObject g) {
			g.dead = true;
			foreach (Component c in g.components) c.dead = true;
		}

		static void Collect(GameObject g, List<GameObject> all) {
			all.Add(g);
			foreach (Transform child in g.transform.children) Collect(child.gameObject, all);
		}

		// Calls the named method (public or not, on the class or a base) when the behaviour has it; one parameter gets the value.
		internal static void Send(MonoBehaviour b, string name, object value) {
			Type type = b.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo m)) {
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[(type, name)] = m;
			}
			if (m == null) return;
			try {
				ParameterInfo[] ps = m.GetParameters();
				Type p = ps.Length == 1 ? ps[0].ParameterType : null;
				m.Invoke(b, p == null ? null : new[] { value == null || p.IsInstanceOfType(value) ? value : Convert.ChangeType(value, p) });
			} catch (Exception e) {
				Report(b, name, e is TargetInvocationException t ? t.InnerException : e);
			}
		}

		// As the engine does, an exception in a script is printed and the frame goes on.
		internal static void Report(MonoBehaviour b, string where, Exception e) {
			Console.Error.WriteLine("Exception in " + b.GetType().Name + "." + where + ": " + e);
		}
	}
}
