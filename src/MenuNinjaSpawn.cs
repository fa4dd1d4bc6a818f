/*
 * Starts the menu music and, without end, spawns random enemy prefabs at this position, each
 * facing 1 and set moving.
 */
using UnityEngine;
using System.Collections;

public class MenuNinjaSpawn : MonoBehaviour
{

    public GameObject[] SpawnPrefabs;
    public float SpawnOffsetBase = 2;
    public float SpawnOffsetRandom = .5f;

    void Start()
    {
        StartCoroutine(SpawnNinjas());
    }

	void Awake ()
	{
		AudioManager.PlayMusic("Big Rock", .4f);
	}
	
    void Update()
    {

    }

    private void SpawnEnemy()
    {
        GameObject ninja = Instantiate(SpawnPrefabs[Random.Range(0, SpawnPrefabs.Length)], this.transform.position, Quaternion.identity);
        Enemy enemy = ninja.GetComponent<Enemy>();

        enemy.SetFacing(1);
        enemy.GoMove();
    }



    IEnumerator SpawnNinjas()
    {
        while (true)
        {
            SpawnEnemy();
            // The delay is the base plus or minus up to SpawnOffsetRandom, so the defaults give
            // 1.5 to 2.5 seconds between spawns.
            float waitTime = SpawnOffsetBase + (Random.value * 2 - 1) * SpawnOffsetRandom;
            yield return new WaitForSeconds(waitTime);
        }
    }
}
