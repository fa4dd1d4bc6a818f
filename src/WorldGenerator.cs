/*
 * Assembles a level at startup from segment scenes. Start reads every .info file under the levels
 * path into WorldData keyed by file name, which also serves as the scene name. A coroutine then
 * loads ten random segments additively, one at a time, and chains each onto the last. Finally it
 * enables the player and camera and places the player above the second segment's left edge.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;

public class WorldGenerator : MonoBehaviour {
	// PUBLIC FIELDS
	public GameObject PlayerPrefab;
	public GameObject CameraPrefab;

	public static WorldGenerator Instance {get;private set;}

	// PRIVATE FIELDS
	private List<World> activeWorlds = new List<World>();
	private Dictionary<string, WorldData> availableWorlds = new Dictionary<string, WorldData>();

	private void Start () {
		Instance = this;
		string[] files = Directory.GetFiles(Constants.SCENE_BASE_PATH, "*.info");
		foreach (string file in files) {
			WorldData data = XMLHandler.Deserialize<WorldData>(file, false);
			availableWorlds[Path.GetFileNameWithoutExtension(file)] = data;
		}
		StartCoroutine(CreateLevel());
	}

	private IEnumerator CreateLevel () {
		for (int i = 0; i < 10; i++) {
			// Integer Random.Range excludes the max, so every entry can be picked, and repeats are
			// allowed.
			KeyValuePair<string, WorldData> randomSegment = availableWorlds.ElementAt(Random.Range(0, availableWorlds.Count));
			Application.LoadLevelAdditive(randomSegment.Key);

			// Wait to load!
			do {
				yield return 0;
			} while (Application.isLoadingLevel);

			WorldData data = randomSegment.Value;

			// Takes the tagged World not yet in activeWorlds as the segment just loaded, whatever the
			// order FindGameObjectsWithTag returns.
			GameObject[] worlds = GameObject.FindGameObjectsWithTag(Constants.WORLD_TAG);
			World newAdded = worlds.Select(w => w.GetComponent<World>()).Last(w => w && !activeWorlds.Contains(w));
			if (activeWorlds.Count > 0) {
				// Both are set because World.Update copies Position into the transform; the edges
				// meet when the segment's data was saved at the origin.
				newAdded.Position = activeWorlds[activeWorlds.Count - 1].Right - data.Left;
				newAdded.transform.position = activeWorlds[activeWorlds.Count - 1].Right - data.Left;
			}
			activeWorlds.Add(newAdded);
		}

		PlayerPrefab.SetActive(true);
		CameraPrefab.SetActive(true);
		PlayerPrefab.transform.position = activeWorlds[1].Left + new Vector3(0f, 4.5f, 0f);
	}

	private void Update () {
	
	}
}
