/*
 * Fills a block once on Start: each spawn point gets either a random prefab, parented to this
 * spawner, or, with some chance, a flying-objects trigger placed at a random spawn point.
 */
using UnityEngine;

public class OnBlockObjectsSpawner : MonoBehaviour {

	[SerializeField]
	GameObject[] SpawnPrefabs;


	[SerializeField]
	Transform[] spawnPoints;

	[SerializeField]
	GameObject FlyngObjectsTrigger;
	
	/// <summary>
	/// Integer Random.Range excludes its upper bound, so n is 0 or 1 and this is true half the
	/// time.
	/// </summary>
	bool WillBeSpawnedRandom
	{
		get 
		{
			int n = Random.Range(0, 2);
			if (n >0) return true;
			return false;
		}
	}
	/// <summary>
	/// Rolls 0..9 and is true for 0, 1, 4, 5, 6 and 7, which is six chances in ten.
	/// </summary>
	bool WillBeSpawnedRandomHardGuess 
	{
		get 
		{
			int n = Random.Range (0, 10);
			if (n < 10 && n > 7) return false;

			if (n < 7 && n > 4)
				return true;

			if (n < 4 && n > 1)
				return false;

			return true;
		}
	}
	void Start()
	{
		Spawn();
	}
	void Spawn()
	{
		for(int i = 0; i < spawnPoints.Length; i++)
		{
			// The coin is rolled before the prefab check, and a failed roll falls through to the
			// trigger roll.
			if (WillBeSpawnedRandom && SpawnPrefabs.Length > 0)
			{
				SpawnNewBlock (Random.Range (0, SpawnPrefabs.Length), i);
			} 
			else if (WillBeSpawnedRandomHardGuess && FlyngObjectsTrigger != null)
			{
				Instantiate(FlyngObjectsTrigger, spawnPoints [Random.Range (0, spawnPoints.Length)].position, Quaternion.identity);
			}
		}
	}

	void SpawnNewBlock(int spawnPrefab_num, int spawnPoint_num)
	{
		if (SpawnPrefabs[spawnPrefab_num] == null
			||
			spawnPoints[spawnPoint_num] == null)
			return;

		GameObject newBlock = Instantiate (SpawnPrefabs[spawnPrefab_num], spawnPoints[spawnPoint_num].position, SpawnPrefabs[spawnPrefab_num].transform.rotation) as GameObject;
		newBlock.transform.parent = transform;
	}
}
