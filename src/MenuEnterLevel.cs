/*
 * Loads the named scene when Execute runs or the object is clicked, and restores timeScale to 1.
 */
using UnityEngine;

public class MenuEnterLevel : MonoBehaviour {

    public string LevelToLoad;

    public void Execute() {
        Application.LoadLevel(LevelToLoad);
        Time.timeScale = 1f;
    }

    private void OnClick() {
        Execute();
    }
}
