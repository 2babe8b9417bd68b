/*
 * Lightning weapon: Fire latches shooting on, and any input gesture turns it off. While it is
 * shooting with a BikerPawn player, each frame sphere-casts from the muzzle with growing radii,
 * sends GotShot to the first hit, and draws one jittering line per socket to the hit point.
 * Otherwise the lines collapse onto the muzzle.
 */
using UnityEngine;

public class TeslaGun : Weapon {

	private LineRenderer[] thunders;
	private bool thundersActive;
	[SerializeField]
	private Transform[] thunderSockets;

	private bool shoot;

	[SerializeField]
	private int damage = 1;

	/// <summary>
	/// There is one slot per thunder socket, so at most four sockets fit.
	/// </summary>
	private Vector3[] thunderHitPositions = new Vector3[4];

	[SerializeField]
	private float offsetMult = 1;

	[SerializeField]
	private SphereCastInfo sphereCastInfo;
	[System.Serializable]
	private struct SphereCastInfo
	{
		[SerializeField]
		private float minRadius;
		public float MaxRadius{get{return maxRadius;}}

		[SerializeField]
		private float maxRadius;
		public float MinRadius{get{return minRadius;}}

		[SerializeField]
		private float distance;
		public float Distance{get{return distance;}}

		[SerializeField]
		private LayerMask mask;
		public LayerMask Mask{get{return mask;}}

		[SerializeField]
		private int maxIterCount;
		public int MaxIterCount{get{return maxIterCount;}}
	}

	protected virtual void OnEnable()
	{
		InputController.OnGesture += StopFire;
	}
	protected virtual void OnDisable()
	{
		InputController.OnGesture -= StopFire;
	}

	protected override void Start ()
	{
		thunders = new LineRenderer[thunderSockets.Length];

		for(int i = 0; i < thunderSockets.Length; i++)
		{
			thunders[i] = thunderSockets[i].GetComponent<LineRenderer>();
		}
	}

	public override void Fire ()
	{
		shoot = true;
    }

    public virtual void StopFire()
    {
        shoot = false;
    }

	protected virtual void Update()
	{
		if(shoot)
		{
            // This is an exact type check, so a subclass of BikerPawn also skips the frame,
            // leaving the lines as last drawn.
            if(PlayerController.playerController.GetPlayer.GetType() != typeof(BikerPawn)) return;

            (PlayerController.playerController.GetPlayer as BikerPawn).ShootingAnimTimer = 0.3f;

            InputController.DontUseGesturesForOneFrame = true;

			RaycastHit hit = new RaycastHit();

			for(int i = 0; i < sphereCastInfo.MaxIterCount; i++)
			{
				// The radius grows by (max - min) / MaxIterCount per try and never reaches max.
				// For example, min 0.5, max 2 and count 4 give 0.5, 0.875, 1.25 and 1.625, and the
				// first radius that hits wins.
				float r = Mathf.Lerp(sphereCastInfo.MinRadius,sphereCastInfo.MaxRadius,Mathf.InverseLerp(0,sphereCastInfo.MaxIterCount,i));
				if(Physics.SphereCast(new Ray(MuzzlePoint.position,MuzzlePoint.forward),r,out hit,sphereCastInfo.Distance,sphereCastInfo.Mask))
				{
					break;
				}
			}

			// With a MaxIterCount of zero no cast runs and hit keeps its default, so this takes
			// the muzzle branch.
			if (hit.collider != null)
			{
				hit.collider.SendMessage ("GotShot", damage, SendMessageOptions.DontRequireReceiver);

				EnableAndSetThunders (hit.point);
			} 
			else 
			{
				EnableAndSetThunders (MuzzlePoint.position);
			}

		}
		else
		{
			EnableAndSetThunders(MuzzlePoint.position);
		}

	}

	protected virtual void DisableThunders()
	{
		for(int i = 0; i < thunders.Length; i++)
		{
			thunders[i].enabled = false;
			thundersActive = false;
		}
	}

	protected virtual void EnableAndSetThunders(Vector3 target)
	{
		for(int i = 0; i < thunders.Length; i++)
		{
			thunderHitPositions[i] = target;

			thunders[i].enabled = true;

			thunders[i].SetVertexCount(2);

			thunders[i].SetPosition(0, thunderSockets[i].position);

			// A fresh random offset within offsetMult each frame makes the bolt flicker.
			thunders[i].SetPosition(1,thunderHitPositions[i] + Random.insideUnitSphere * offsetMult);

			thundersActive = true;
		}
	}
}
