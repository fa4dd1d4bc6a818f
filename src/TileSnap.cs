/*
 * Snaps the object's local position to the nearest multiple of TILE_SIZE every frame, in the
 * editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TileSnap : MonoBehaviour {
	
	private void Start () {
		
	}
	
	private void Update () {
		Snap();
	}
	
	private void Snap () {
		// Adds half a tile away from zero, then truncates, which rounds to nearest for negative
		// values as well. For example, with tile size 1, x = -1.6 becomes -2.1, which truncates to
		// -2.
		Vector3 posBlock = (transform.localPosition + new Vector3(Mathf.Sign(transform.localPosition.x), Mathf.Sign(transform.localPosition.y), 0f) * Constants.TILE_SIZE / 2f) / Constants.TILE_SIZE;
		 
		int newX = (int)posBlock.x;
		int newY = (int)posBlock.y;
		
		Vector3 finalPos = new Vector2(newX, newY) * Constants.TILE_SIZE;
		// Skips the write when the object is already on the grid.
		if ((finalPos - transform.localPosition).magnitude > 0.001f) {
			transform.localPosition = finalPos;
		}
	}
}
