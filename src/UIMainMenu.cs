/*
 * At Start, sets the sound and music toggles from AudioManager's flags. Each handler writes back
 * the value of the toggle that fired, read from UIToggle.current.
 */
using UnityEngine;

public class UIMainMenu : MonoBehaviour {
    public UIToggle SoundToggle;
    public UIToggle MusicToggle;

    private void Start() {
        SoundToggle.value = AudioManager.SoundEnabled;
        MusicToggle.value = AudioManager.MusicEnabled;
    }

    void Update() {

    }

    public void ToggleSound() {
        AudioManager.SoundEnabled = UIToggle.current.value;
    }

    public void ToggleMusic() {
        AudioManager.MusicEnabled = UIToggle.current.value;
    }
}
