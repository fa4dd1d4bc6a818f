/*
 * Each time the cooldown elapses, spawns a trail prefab at this position with a random Z rotation,
 * then restarts the cooldown.
 */
using UnityEngine;

public class MissileTrail : MonoBehaviour {
	
	public GameObject TrailPrefab;
	public float TrailCooldown;
	
	private float spawnTrailCooldown;
	
	private void Start () {
		spawnTrailCooldown = TrailCooldown;
	}
	
	private void Update () {
		spawnTrailCooldown -= Time.deltaTime;
		// Checks below zero, so a cooldown of 0 spawns one trail per frame.
		if (spawnTrailCooldown < 0f) {
			Instantiate(TrailPrefab, transform.position, Quaternion.Euler(0f, 0f, Random.Range(0, 360)));
			spawnTrailCooldown = TrailCooldown;
		}
	}
}
