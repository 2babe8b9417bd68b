/*
 * Drives a physics truck that spawns ahead of the player, waits for the player to come within
 * range, then keeps pace and drops random objects every few seconds. Update eases speed toward a
 * target set by the move state and counts down the life and spawn timers. FixedUpdate writes that
 * speed into the rigidbody's z velocity. When the lifetime ends, the state switches to
 * closeToPlayer, the truck speeds away, and it destroys itself once it is beyond 70 units from the
 * player.
 */
using UnityEngine;
using System;

public class SmallTruck : MonoBehaviour 
{
	[SerializeField]
	private Transform centerOfMass;

	private Rigidbody rbody;
	[SerializeField]
	private Collider mainCollider;

	[SerializeField]
	private WheelInfo[] wheels = new WheelInfo[4];

	private float speed;
	private float minSpeed = 5f;

	[SerializeField]
	private float goAwaySpeedOffset = 30;
    
	private float changeVelTime = 2f;
    
	private float lifeTimer;
	[SerializeField]
	private float lifeTime = 20;

	private float destroyDistance = 70;

	private float spawnObjectTimer;
	private float spawnObjectDelay = 3;
	[SerializeField]
	private GameObject[] dropObjects;
	[SerializeField]
	private Transform spawnPoint;
    
	private float toPlayerDistance = 30f;
	private float startPlayerOffset = 43;

    private enum MoveStates
    {
        closeToPlayer = 0,
        farFromPlayer
    }
    MoveStates moveState = MoveStates.farFromPlayer;

	private bool startThrow;

	private Animator animator;

    float GetNeededSpeed
    {
        get
        {
            if (moveState == MoveStates.farFromPlayer)
            {
                return PlayerController.playerController.GetPlayer.GetVelocity.z;
            }
            else if(moveState == MoveStates.closeToPlayer)
            {
                return PlayerController.playerController.GetPlayer.GetVelocity.z + goAwaySpeedOffset;
            }
            return 0;
        }
    }
    
	void Awake()
	{
		if(gameObject.GetComponent<Rigidbody>() == null)
		{
			rbody = gameObject.AddComponent<Rigidbody>();
		}
		else
		{
			rbody = GetComponent<Rigidbody>();
		}

		// X position and Y/Z rotation are frozen, so the truck stays in its lane and can only
		// pitch.
		rbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		rbody.centerOfMass = centerOfMass.localPosition;
	}

	void Start()
	{
		animator = GetComponent<Animator>();

        Vector3 tempPos = transform.position;
        tempPos.z = PlayerController.playerController.GetPlayer.Location.z + startPlayerOffset;
        tempPos.x = 0;
        transform.position = tempPos;

		// speed is still zero here, so the truck starts at rest and Update eases it up.
		rbody.velocity = new Vector3(0, 0, speed);
		lifeTimer = lifeTime;

		spawnObjectTimer = spawnObjectDelay;
	}

	void LateUpdate()
	{
		foreach (var w in wheels)
		{
			w.ApplyLocalPositionToVisuals();
		}
	}

	void Update()
	{
		// With changeVelTime 2, each frame closes 2 * deltaTime of the gap, about 3% at 60 fps.
		speed = Mathf.Lerp(speed, GetNeededSpeed, changeVelTime * Time.deltaTime);

		spawnObjectTimer -= Time.deltaTime;
		lifeTimer -= Time.deltaTime;

		if (lifeTimer < 0)
		{
			moveState = MoveStates.closeToPlayer;

			if (startThrow)
			{
				animator.SetTrigger("Close");
				startThrow = false;
			}

            if(Vector3.Distance(PlayerController.playerController.GetPlayer.Location, transform.position) > destroyDistance)
            {
                Destroy(gameObject);
            }

		}
		else
		{
			//NOTE: SpawnStuff
			if (startThrow && lifeTimer > 0)
			{
				if (spawnObjectTimer < 0)
				{
					spawnObjectTimer = spawnObjectDelay;
					SpawnRandomObject();
				}
			}
		}
		
	}

	void FixedUpdate()
	{
		Vector3 vel = rbody.velocity;

		if (moveState == MoveStates.farFromPlayer)
        {
            // This is true while the truck is more than 30 units ahead. For example, truck at z
            // 143 and player at 100 gives 100 < 113, so it crawls at minSpeed and opens once.
            if (PlayerController.playerController.GetPlayer.Location.z < transform.position.z - toPlayerDistance)
			{
				vel.z = minSpeed;
				if (!startThrow)
				{
					startThrow = true;
					animator.SetTrigger("Open");
				}
			}
            else
			{
				vel.z = speed;
			}
		}
		else
		{
			vel.z = speed;
		}

		rbody.velocity = vel;
	}

	void SpawnRandomObject()
	{
		var obj = Instantiate(dropObjects[UnityEngine.Random.Range(0, dropObjects.Length)], spawnPoint.position, spawnPoint.rotation) as GameObject;

		// Ignoring collision with mainCollider lets the dropped object leave the spawn point
		// without hitting the truck.
		Physics.IgnoreCollision(mainCollider, obj.GetComponent<Collider>());
	}
}
