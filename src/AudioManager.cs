using UnityEngine;

/// <summary>
/// Plays one-shot sounds on their own objects and one music track that is kept across scenes.
/// </summary>
public static class AudioManager {
	private static bool musicEnabled = true;
	private static AudioSource music;
	// The last music asked for, started again when music is turned back on.
	private static string musicName;
	private static float musicVolume;

	public static bool SoundEnabled { get; set; } = true;

	public static bool MusicEnabled {
		get { return musicEnabled; }
		set {
			musicEnabled = value;
			if (!value) {
				if (music) {
					music.Stop();
				}
			} else if (musicName != null) {
				PlayMusic(musicName, musicVolume);
			}
		}
	}

	/// <summary>
	/// Plays Sounds/_name at _position (local to _parent when given). Null while sound is off.
	/// </summary>
	public static AudioSource PlaySound (string _name, Vector2 _position, float _volume = 1, bool _hasPan = false, Transform _parent = null, bool _loop = false) {
		return PlaySound(Resources.Load("Sounds/" + _name) as AudioClip, _position, _volume, _hasPan, _parent, _loop);
	}

	public static AudioSource PlaySound (string _name, Vector2 _position, float _volume, Transform _parent) {
		return PlaySound(_name, _position, _volume, false, _parent);
	}

	public static AudioSource PlaySound (AudioClip _clip, Vector2 _position, float _volume = 1, bool _hasPan = false, Transform _parent = null, bool _loop = false) {
		if (!SoundEnabled || _clip == null) {
			return null;
		}
		GameObject obj = new GameObject(_clip.name);
		if (_parent) {
			obj.transform.parent = _parent;
		}
		obj.transform.localPosition = _position;
		obj.AddComponent<AudioSource>();
		return obj.AddComponent<PlayOnceSource>().Play(_clip, _loop, _hasPan, _volume);
	}

	/// <summary>
	/// Loops Music/_name; the same music already playing goes on undisturbed.
	/// </summary>
	public static void PlayMusic (string _name, float _volume) {
		musicName = _name;
		musicVolume = _volume;
		AudioClip clip = Resources.Load("Music/" + _name) as AudioClip;
		if (!musicEnabled || clip == null || (music && music.isPlaying && music.clip.name == _name)) {
			return;
		}
		if (!music) {
			GameObject obj = new GameObject("Music");
			Object.DontDestroyOnLoad(obj);
			music = obj.AddComponent<AudioSource>();
			music.loop = true;
		}
		music.clip = clip;
		music.volume = _volume;
		music.Play();
	}
}
