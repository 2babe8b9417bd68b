/*
 * When triggered and canSpawn is set, instantiates a random entry of the inherited Objects at
 * spawnPoint. OnlyOnce clears canSpawn after the first spawn.
 */
using UnityEngine;

public class SpawnRandomFlyingObject : ActivateOnTriggerEnter 
{
    [SerializeField]
    private Transform spawnPoint;

    [SerializeField]
    private bool OnlyOnce;

    public override void OnTrigger()
    {
        if (canSpawn && Objects.Length > 0)
        {
            Instantiate(Objects[Random.Range(0, Objects.Length)], spawnPoint.position, Quaternion.identity);

            if (OnlyOnce) canSpawn = false;
        }
    }
}
