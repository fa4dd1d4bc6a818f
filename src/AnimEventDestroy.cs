/*
 * Destroys its own game object when an animation event calls DestroyAnim.
 */
using UnityEngine;

public class AnimEventDestroy : MonoBehaviour {
	
	public void DestroyAnim () {
		Destroy(gameObject);
	}
}
