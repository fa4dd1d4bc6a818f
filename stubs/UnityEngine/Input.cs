// Stand-in for the engine's Input and KeyCode (UnityEngine): host sets the keys held and the text typed.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Input {
		static HashSet<KeyCode> next = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		static string typed = "";

		public static string inputString { get; private set; } = "";

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);

		// Held from the next frame on.
		public static void SetKey(KeyCode key, bool isHeld) {
			if (isHeld) next.Add(key);
			else next.Remove(key);
		}

		// Gives inputString for the next frame only.
		public static void Type(string text) { typed += text; }

		internal static void NextFrame() {
			before = held;
			held = new HashSet<KeyCode>(next);
			inputString = typed;
			typed = "";
		}

		internal static void Reset() {
			next.Clear();
			held.Clear();
			before.Clear();
			typed = inputString = "";
		}
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl
	}
}
