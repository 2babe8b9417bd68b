/*
 * Block variant that exposes the world position of its safe spawn point.
 */
using UnityEngine;

public class SafeBlock : Block
{

    [SerializeField]
    private Transform SafeSpawnPoint;

    public Vector3 SpawnPosition { get { return SafeSpawnPoint.position; } }

}
