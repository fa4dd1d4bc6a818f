/*
 * Keeps enemies coming around the player: a coroutine adds one enemy every 3 to 9 s while fewer
 * than 10 live, and Update starts waves when none remain or, by chance, when one dies.
 * canSpawnWave stops waves from overlapping, and Update points the HUD arrow toward the heavier
 * side of the enemies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaveSpawner : MonoBehaviour {
	// PUBLIC FIELDS
	public UIManager UIManager;
	public GameObject[] EnemyPrefabs;
	public Transform[] SpawnLocations;
	public string[] WaveTexts;
	public Transform Player;

	// PRIVATE FIELDS
	private int waveIndex;
	private List<GameObject> activeEnemies = new List<GameObject>();
	private List<Transform> spawnPoints = new List<Transform>();
	private bool canSpawnWave = true;
	private Vector2 lastWavePos = Vector2.zero;

	// UNITY METHODS
	void Start () {	
		StartCoroutine(SpawnEnemies());
	}

	// PRIVATE METHODS
	private void SpawnEnemy (Vector2 _pos) {
		int index = 0;
		
		float value = Random.value;
		// Prefab odds are 30% index 0, 20% index 1 and 50% index 2, so at least three prefabs are
		// required.
		if (value < 0.30f) {
			index = 0;
		} else if (value < 0.5f) {
			index = 1;
		} else {
			index = 2;
		}

		// Scattered up to 3 units from the chosen point.
		GameObject obj = Instantiate(EnemyPrefabs[index], _pos + Random.insideUnitCircle * 3f, Quaternion.identity);
		Enemy enemy = obj.GetComponent<Enemy>();
		enemy.SetFacing(1);
		enemy.GoMove();
		activeEnemies.Add(obj);
	}

	/// <summary>
	/// Skips the location nearest the player along x and returns a random one of the others.
	/// </summary>
	private Transform FindLocation () {
		float minDis = float.MaxValue;
		Transform closest = null;
		foreach (Transform vLocation in SpawnLocations) {
			float dist = Mathf.Abs(vLocation.position.x - Player.position.x);
			if (dist < minDis) {
				minDis = dist;
				closest = vLocation;
			}
		}
		List<Transform> locs = new List<Transform>(SpawnLocations);
		locs.Remove(closest);
		return locs.GetRandom();
	}

	private Vector2 GetRandomSpawnPoint (bool _setWavePos, Transform _location = null) {
		if (_location == null) {
			_location = FindLocation();
		}

		if (_setWavePos) {
			lastWavePos = _location.position;
		}

		spawnPoints.Clear();
		foreach(Transform child in _location) {
			spawnPoints.Add(child);
		}

		return spawnPoints.GetRandom().position;
	}

	private IEnumerator SpawnWave () {
		canSpawnWave = false;
		waveIndex++;
		if (waveIndex == 1) {
			// First wave: announce, play the sound, then place 20 enemies round-robin over every
			// location before the regular batch.
			UIManager.SpawnAnnouncer(WaveTexts[2]);
			yield return new WaitForSeconds(0.5f);
			AudioManager.PlaySound("gameStart", Player.position);
			yield return new WaitForSeconds(2.5f);
			for (int i = 0; i < 20; i++) {
				SpawnEnemy(GetRandomSpawnPoint(false, SpawnLocations[i % SpawnLocations.Length]));
			}
		} else {
			yield return new WaitForSeconds(1f);
		}
		// Integer Random.Range excludes its max, so this is 7 or 8 plus waveIndex/2; wave 4 spawns
		// 9 or 10.
		int spawnCount = Random.Range(7, 9) + waveIndex / 2;
		for (int i = 0; i < spawnCount; i++) {
			SpawnEnemy(GetRandomSpawnPoint(true));
		}

		canSpawnWave = true;
	}

	private IEnumerator SpawnEnemies () {
		while (true) {
			yield return new WaitForSeconds(Random.Range(3, 10));
			if (activeEnemies.Count < 10)
				SpawnEnemy(GetRandomSpawnPoint(false));
		}
	}
	
	void Update () {
		if (canSpawnWave && activeEnemies.Count == 0) {
			StartCoroutine(SpawnWave());
		}

		Vector2 wave = Vector2.zero;

		// Runs backwards so RemoveAt keeps the unvisited indices valid; destroyed objects compare
		// as false.
		for (int vIndex = activeEnemies.Count - 1; vIndex >= 0; vIndex--) {	
			if (!activeEnemies[vIndex]) {
				activeEnemies.RemoveAt(vIndex);
				if (canSpawnWave && Random.value < 0.3f && activeEnemies.Count < 15) {
					StartCoroutine(SpawnWave());
				} else if (Random.value < 0.3f) {
					SpawnEnemy (GetRandomSpawnPoint(false));
				}
			} else {
				float deltaX = activeEnemies[vIndex].transform.position.x - Player.position.x;
				// Nearer enemies weigh more: dx = -10 adds 50/ln 20, about -16.7.
				wave.x += 50f / Mathf.Log(Mathf.Abs(deltaX) + 10f) * Mathf.Sign(deltaX);
			}
		}

		// Only the sign of the sum reaches the HUD, as ±20, which is past its 10-unit hiding
		// threshold.
		if (wave != Vector2.zero)
			UIManager.SetWaveXDist(Mathf.Sign(wave.x) * 20f);
	}
}
