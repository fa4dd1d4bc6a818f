/*
 * Keeps a tile parented under the world-tagged object, in edit mode as well, and registers the
 * tile with that World; destroying the tile unregisters it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Tile : MonoBehaviour {
	
	private World world;
	
	private void Start () {
		
	}
	
	private void OnDestroy () {
		if (world) {
			world.RemoveTile(gameObject);
		}
	}
	
	public void MakeCollidable () {
		gameObject.AddComponent<BoxCollider2D>();
		// Kinematic, so the tile's collider is never moved by physics.
		gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
	}
	
	private void Update () {
		// Re-registers whenever the parent is missing or not world-tagged, or the World reference
		// is null; a tile moved out of the world is put back under it.
		if (transform.parent == null || world == null || transform.parent.tag != Constants.WORLD_TAG) {
			GameObject parent = null;
			if (transform.parent == null || transform.parent.tag != Constants.WORLD_TAG) {
				parent = GameObject.FindGameObjectWithTag(Constants.WORLD_TAG);
			} else {
				parent = transform.parent.gameObject;
			}
			transform.parent = parent.transform;
			world = parent.GetComponent<World>();
			world.AddTile(gameObject);
		}
	}
}
