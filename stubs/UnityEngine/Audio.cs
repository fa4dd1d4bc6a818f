// Stand-in for the engine's audio (UnityEngine): clips with a length, and sources whose Play prints the sound's name.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;

		public AudioClip(string _name, float _length)
		{
			name = _name;
			length = _length;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float panLevel;
		[NonSerialized] bool playing;
		[NonSerialized] float startTime;

		public bool isPlaying
		{
			get { return clip && playing && (loop || Time.realtimeSinceStartup - startTime < clip.length); }
		}

		public void Play()
		{
			if (!clip) return;
			Console.WriteLine("sound: " + clip.name);
			playing = true;
			startTime = Time.realtimeSinceStartup;
		}

		public void Stop() { playing = false; }
	}
}
