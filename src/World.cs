/*
 * Describes one level segment built from tiles, and runs in edit mode too. Update pins the
 * transform to Position and, in the editor, recomputes the horizontal extent and tile width from
 * the registered tiles. Left and Right expose the edges in world space, and GetData copies them
 * into serializable WorldData.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class World : MonoBehaviour {
	// PUBLIC FIELDS
	[field: SerializeField]
	public int Width { get; private set; }
	public Vector3 Left { get { return transform.position + new Vector3(minX, yLeft, 0f); } }
	public Vector3 Right { get { return transform.position + new Vector3(maxX, yRight, 0f); } }
	public Vector3 Position = Vector3.zero;

	[Range(0, 5)]
	public int Difficulty;

	// PRIVATE & HIDDEN FIELDS
	[SerializeField]
	private float maxX;
	[SerializeField]
	private float minX;
	private List<GameObject> tiles = new List<GameObject>();

	public float yLeft;
	public float yRight;
	
	// METHODS
	public void AddTile (GameObject _obj) {
		tiles.Add(_obj);
	}

	public void RemoveTile (GameObject _obj) {
		tiles.Remove(_obj);
	}

	public WorldData GetData() {
		return new WorldData() {
			Width = Width,
			Left = Left,
			Right = Right,
			Difficulty = Difficulty
		};
	}

	// UNITY METHODS
	void Update () {
		// Position overrides any other move of the transform each frame.
		transform.position = Position;

		if (Application.isEditor) {
			if (tiles.Count > 0) {
				minX = float.MaxValue;
				maxX = float.MinValue;
				foreach (GameObject tile in tiles) {
					Vector3 pos = tile.transform.localPosition;
					if (pos.x < minX || (pos.x == minX && pos.y > yLeft)) {
						minX = pos.x;
					}

					// maxX is the right edge of the rightmost tile, one TILE_SIZE past its origin.
					pos.x += Constants.TILE_SIZE;
					if (pos.x > maxX || (pos.x == maxX && pos.y > yRight)) {
						maxX = pos.x;
					}
				}
			} else {
				minX = 0f;
				maxX = 0f;
			}

			// Truncated tile count: a single tile at 0 gives maxX 0.64 and Width 1.
			Width = (int) ((maxX - minX) / Constants.TILE_SIZE);
		}

	}

	void OnDrawGizmos () {
		Gizmos.color = Color.green;
		Gizmos.DrawLine(Left, Left + Vector3.up * Constants.TILE_SIZE);
		Gizmos.color = Color.red;
		Gizmos.DrawLine(Right, Right + Vector3.up * Constants.TILE_SIZE);
	}
}

[System.Serializable]
public class WorldData {
	public Vector3 Left { get; set; }
	public Vector3 Right { get; set; }
	public int Width { get; set; }
	public int Difficulty { get; set; }
}
