// Stand-in for the engine's Object (UnityEngine): names, destroyed-as-null checks, Instantiate, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool dead;

		public virtual string name { get; set; }

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.dead;
		public static bool operator ==(Object a, Object b) => (!a || !b) ? (!a && !b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static T Instantiate<T>(T original) where T : Object => Clone(original, false, default, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, true, position, rotation);

		// Deferred to the end of the frame.
		public static void Destroy(Object o) {
			if (o) Engine.pendingDestroy.Add(o);
		}

		public static void DontDestroyOnLoad(Object o) {
			GameObject g = o as GameObject ?? (o as Component)?.gameObject;
			// Any object, child or root, is marked here, while Unity honours DontDestroyOnLoad
			// only for root objects.
			if (g) g.keep = true;
		}

		// Objects active in the hierarchy and their components, in creation order.
		public static T[] FindObjectsOfType<T>() where T : Object {
			var found = new List<T>();
			foreach (GameObject g in Engine.objects)
				if (g && g.activeInHierarchy) {
					if (g is T t) found.Add(t);
					foreach (Component c in g.components)
						if (c is T tc) found.Add(tc);
				}
			return found.ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object {
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		static T Clone<T>(T original, bool place, Vector3 position, Quaternion rotation) where T : Object {
			// Only a GameObject or a Component can be cloned here, and any other Object fails this
			// cast, while Unity's Instantiate also copies assets such as a ScriptableObject.
			GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(src, map);
			root.name = src.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			if (place) {
				root.transform.position = position;
				root.transform.rotation = rotation;
			}
			Engine.Awaken(root);
			return (T)map[original];
		}

		static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map) {
			var g = new GameObject(s.name) { tag = s.tag, layer = s.layer };
			g.active = s.active;
			map[s] = g;
			map[s.transform] = g.transform;
			g.transform.localPosition = s.transform.localPosition;
			g.transform.localRotation = s.transform.localRotation;
			g.transform.localScale = s.transform.localScale;
			foreach (Component c in s.components)
				if (!(c is Transform)) map[c] = g.Add(c.GetType());
			foreach (Transform child in s.transform.children) {
				Transform t = CopyTree(child.gameObject, map).transform;
				t.parentT = g.transform;
				g.transform.children.Add(t);
			}
			return g;
		}

		// Scripts: public and [SerializeField] fields; engine types: every field not [NonSerialized].
		static void CopyFields(Component s, Component d, Dictionary<Object, Object> map) {
			if (s is Behaviour b) ((Behaviour)d).enabled = b.enabled;
			for (Type t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (t.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField))))
						f.SetValue(d, Map(f.GetValue(s), map));
		}

		// References into the copied hierarchy become the copies; arrays, lists and [Serializable] classes are copied.
		static object Map(object v, Dictionary<Object, Object> map) {
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a) {
				var r = (Array)a.Clone();
				for (int i = 0; i < r.Length; i++) r.SetValue(Map(a.GetValue(i), map), i);
				return r;
			}
			Type t = v?.GetType();
			if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var r = (IList)Activator.CreateInstance(t);
				foreach (object e in l) r.Add(Map(e, map));
				return r;
			}
			if (t != null && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !(v is Delegate)) {
				object r = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
				for (; t != null; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(r, Map(f.GetValue(v), map));
				return r;
			}
			return v;
		}
	}
}
