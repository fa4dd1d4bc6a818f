// Stand-in for the engine's Animator and animation clips (UnityEngine): plays the states host configures and sends clip events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public int intParameter;
	}

	public class AnimationClip : Object
	{
		public float length;
		public List<AnimationEvent> events = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent _event) { events.Add(_event); }
	}

	// Stand-in configuration: one clip and the conditions that start and repeat it.
	public class AnimatorState
	{
		public AnimationClip Clip;
		public string Trigger;      // starts the clip when set
		public string Bool;         // starts the clip while true and nothing plays
		public string SignFloat;    // with Sign ±1: starts only when that float has this sign (0: any)
		public int Sign;
		public string RepeatWhile;  // a bool or float parameter: the clip repeats while true / non-zero
		public bool Default;        // plays once when the Animator first updates
	}

	public class Animator : Behaviour
	{
		static List<Animator> all = new List<Animator>();
		public List<AnimatorState> States = new List<AnimatorState>();
		public float speed = 1f;
		[NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
		[NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
		[NonSerialized] HashSet<string> triggers = new HashSet<string>();
		[NonSerialized] AnimatorState current;
		[NonSerialized] float time;
		[NonSerialized] bool fresh, started;

		public Animator() { all.Add(this); }

		public void SetTrigger(string _name) { triggers.Add(_name); }
		public void ResetTrigger(string _name) { triggers.Remove(_name); }
		public void SetBool(string _name, bool _value) { bools[_name] = _value; }
		public void SetFloat(string _name, float _value) { floats[_name] = _value; }

		public bool GetBool(string _name)
		{
			bool v;
			return _name != null && bools.TryGetValue(_name, out v) && v;
		}

		public float GetFloat(string _name)
		{
			float v;
			return _name != null && floats.TryGetValue(_name, out v) ? v : 0f;
		}

		internal static void UpdateAll()
		{
			all.RemoveAll(a => !a);
			foreach (Animator a in all.ToArray()) {
				if (a && a.enabled && a.gameObject.activeInHierarchy) a.Step(Time.deltaTime * a.speed);
			}
		}

		internal static void Reset() { all.Clear(); }

		bool SignHolds(AnimatorState _s)
		{
			return _s.SignFloat == null || _s.Sign == 0 || Math.Sign(GetFloat(_s.SignFloat)) == _s.Sign;
		}

		void Play(AnimatorState _s)
		{
			current = _s;
			time = 0f;
			fresh = true;
		}

		void Step(float _dt)
		{
			if (!started) {
				started = true;
				AnimatorState d = States.Find(s => s.Default);
				if (d != null) Play(d);
			}
			AnimatorState next = States.Find(s => s.Trigger != null && triggers.Contains(s.Trigger) && SignHolds(s));
			triggers.Clear();
			if (next == null && current == null) next = States.Find(s => GetBool(s.Bool) && SignHolds(s));
			if (next != null) Play(next);
			if (current == null) return;
			AnimatorState st = current;
			float old = time;
			time += _dt;
			Fire(st, old, time, fresh);
			fresh = false;
			float len = st.Clip.length;
			if (time < len) return;
			if (!GetBool(st.RepeatWhile) && GetFloat(st.RepeatWhile) == 0f && !GetBool(st.Bool)) {
				current = null;
			} else if (len <= 0f) {
				// A clip without length repeats once per update.
				Play(st);
			} else {
				time -= len;
				if (time >= len) time = 0f;
				Fire(st, 0f, time, true);
			}
		}

		// Sends the events in (_from, _to], or [_from, _to] when _inclusive.
		void Fire(AnimatorState _s, float _from, float _to, bool _inclusive)
		{
			foreach (AnimationEvent e in _s.Clip.events) {
				if ((e.time > _from || _inclusive && e.time == _from) && e.time <= _to) gameObject.SendMessage(e.functionName, e.intParameter);
			}
		}
	}
}
