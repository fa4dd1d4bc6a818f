using UnityEngine;

public class MakePersistent : MonoBehaviour {
	
	void Start() {
		// Find returns the first object with this name, so later duplicates destroy themselves.
		if (GameObject.Find(gameObject.name) != gameObject) {
			Destroy(gameObject); //kill instance of self
		} else {
			DontDestroyOnLoad (gameObject); //keep singleton alive
		}
	}
}
