// Stand-in for the engine's Application and Resources (UnityEngine): scene loads at the end of the frame, quit, data folder, sound files.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Application {
		static string dataPath;

		public static bool isLoadingLevel => Engine.pendingLoads.Count > 0;
		public static bool isEditor => true;
		public static bool isWebPlayer => false;
		public static string loadedLevelName { get; internal set; } = "";

		// ./UserData under the working folder unless set.
		public static string persistentDataPath {
			get {
				string path = dataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "UserData");
				Directory.CreateDirectory(path);
				return path;
			}
			set { dataPath = value; }
		}

		public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.QueueLoad(name, true); }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class Resources {
		static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

		// An AudioClip named after the file when Assets/Resources/<path>.wav exists, else null.
		public static Object Load(string path) {
			string file = Path.Combine("Assets", "Resources", path + ".wav");
			if (!File.Exists(file)) return null;
			if (!clips.TryGetValue(file, out AudioClip clip))
				clips[file] = clip = new AudioClip(Path.GetFileName(path), System.Math.Max(0L, new FileInfo(file).Length - 44) / (44100f * 2 * 2));
			return clip;
		}

		public static T Load<T>(string path) where T : Object => Load(path) as T;
	}
}
