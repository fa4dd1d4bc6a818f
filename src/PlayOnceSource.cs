/*
 * Plays a clip on this object's AudioSource, then destroys the object once playback stops, no
 * earlier than 0.1 seconds after the first update.
 */
using UnityEngine;


public class PlayOnceSource : MonoBehaviour {
	private AudioSource source;
	private float timer;

	public AudioSource Play (AudioClip _clip, bool _isLooped, bool _hasPan, float _volume) {

		source = GetComponent<AudioSource>();

		source.clip = _clip;
		source.loop = _isLooped;
		source.volume = _volume;
		// A pan level of 1 makes the sound fully positional in 3D; 0 plays it flat in 2D.
		source.panLevel = _hasPan ? 1 : 0;
		source.Play();

		return source;
	}

	private void Update () {
		if (source) {
			timer += Time.deltaTime;
			// A looped source keeps playing, so its object remains until it is stopped or
			// destroyed elsewhere.
			if (!source.isPlaying && timer > 0.1f) {
				Destroy(gameObject);
			}
		}
	}
}
