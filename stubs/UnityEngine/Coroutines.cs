// Stand-in for the engine's coroutines (UnityEngine): Coroutine, WaitForSeconds and the runner the frame loop steps.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal Coroutine() { }
	}

	// Waits the given seconds of scaled time.
	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	internal sealed class Routine {
		internal static readonly List<Routine> all = new List<Routine>();

		MonoBehaviour owner;
		IEnumerator body;
		int frame;
		double resumeAt;

		internal static void Start(MonoBehaviour owner, IEnumerator body) {
			var r = new Routine { owner = owner, body = body };
			if (r.Step()) all.Add(r);
		}

		// Any yielded value but WaitForSeconds waits one frame. Routines end with their object; they wait while it is inactive.
		internal static void RunAll() {
			foreach (Routine r in all.ToArray()) {
				if (!r.owner) all.Remove(r);
				else if (r.frame != Time.frameCount && Time.now >= r.resumeAt - 1e-6 && r.owner.gameObject.activeInHierarchy && !r.Step()) all.Remove(r);
			}
		}

		bool Step() {
			try {
				if (!body.MoveNext()) return false;
			} catch (System.Exception e) {
				Engine.Report(owner, "coroutine", e);
				return false;
			}
			frame = Time.frameCount;
			resumeAt = body.Current is WaitForSeconds w ? Time.now + w.seconds : 0;
			return true;
		}
	}
}
