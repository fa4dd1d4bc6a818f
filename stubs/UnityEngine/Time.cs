// Stand-in for the engine's Time (UnityEngine): each frame is 1/60 s of unscaled time; fixed steps are 0.02 s.
namespace UnityEngine {
	public static class Time {
		internal const float frameTime = 1f / 60f;
		internal static bool inFixedStep;
		internal static double now, real;

		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime => 0.02f;
		public static float deltaTime => inFixedStep ? fixedDeltaTime : frameTime * timeScale;
		public static float time => (float)now;
		public static float realtimeSinceStartup => (float)real;
		public static int frameCount { get; internal set; }

		internal static void Reset() {
			inFixedStep = false;
			now = real = 0;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
