/*
 * Base for player pawns: it holds the rigidbody, the alive flag and the boosters, and leaves
 * movement, input responses, assembling and sleeping as empty virtual hooks that PlayerController
 * calls. Boosters run one at a time through currentBooster, and TryUseRandomBooster may ask
 * PlayerController to switch to another pawn. Collisions between the Player and CollideObjects
 * layers can be switched off globally for a while.
 */
using UnityEngine;

public class PlayerPawn : MonoBehaviour 
{
    protected virtual void OnEnable()
    {
        
    }

    protected virtual void OnDisable()
    {
        
    }

	protected Rigidbody rbody;
    protected Animator animator;

	protected bool isAlive;

    protected Vector3 startPos;

    protected CameraFollow camera;
    [SerializeField]
    protected CameraSettings cameraSettings;


    protected bool canDie;

	[SerializeField]
    Transform boosterSocket;

    [SerializeField]
    Booster[] boosters;

    Booster currentBooster;
    public Booster[] Boosters
    {
        get{return boosters;}
    }
    public Booster CurrentBooster
    {
        get{return currentBooster;}
    }

    //If the pawn getting hit, damage goes through his health
    protected int Health = 1;


    public Rigidbody PawnRigidbody{
		get{ return rbody; }
	}

    /// <summary>
    /// Reads and moves the rigidbody's transform directly, so it needs rbody from Awake;
    /// PlayerController uses it to place pooled pawns.
    /// </summary>
    public virtual Vector3 Location{
		get{ return rbody.transform.position; }
        set{rbody.transform.position = value;}
	}

    /// <summary>
    /// This is the squared magnitude, not the speed: velocity (3, 0, 4) gives 25.
    /// </summary>
    public virtual float Speed{
		get { return rbody.velocity.sqrMagnitude; }
	}

    public virtual Vector3 GetVelocity{
        get { return rbody.velocity; }
    }

    public virtual bool IsAlive{
		get { return isAlive; }
	}

    public virtual bool CanDie{
		get { return canDie; }
        set { canDie = value; }
    }
	
	public Transform BoosterSocket 
	{
		get{return boosterSocket;}
	}

    protected HandCtrl handCtrl;
    public HandCtrl HandController
    {
        get{return handCtrl;}
    }

    /// <summary>
    /// Keeps any rbody a subclass has already set.
    /// </summary>
    protected virtual void Awake(){
		if (rbody == null)
			rbody = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// A pawn counts as alive only after its first Start; Die clears the flag.
    /// </summary>
    protected virtual void Start(){
        isAlive = true;
    }

    public virtual void Assemble(){}

    protected virtual void Update(){}

    protected virtual void LateUpdate(){}

    //	PHYSIC   CALCULATIONS
	protected virtual void FixedUpdate(){}

	/// <summary>
	/// Jump.
	/// </summary>
	public virtual void Jump(){}

    /// <summary>
    /// Changes the pawn.
    /// </summary>
    public virtual void Shift(){}

    /// <summary>
    /// Разрешает смену маски
    /// </summary>
    public virtual void LoseShift(){}

    /// <summary>
    /// Crouch.
    /// </summary>
    public virtual void Crouch()
    {

    }

    public virtual void StopCrouching()
    {

    }

    public virtual void Reset()
    {
        
    }

    /// <summary>
    /// Fire this instance.
    /// </summary>
    public virtual void Fire()
    {

    }

	public virtual void Damage(int damage = 1)
	{}

    /// <summary>
    /// Die this instance.
    /// </summary>
    public virtual void Die()
	{
		isAlive = false;
	}

	public virtual void Hit(Collider col)
	{
	}

    public virtual void Sleep()
    {

    }

    /// <summary>
    /// The running booster is stopped first so at most one runs; index must lie inside boosters.
    /// </summary>
    public virtual void UseBooster(int index)
    {
        if(currentBooster != null)
        {
            currentBooster.Stop();
        }
        boosters[index].Use();
        currentBooster = boosters[index];
    }

    public virtual void UseRandomBooster()
    {
        if(currentBooster != null)
        {
            currentBooster.Stop();
        }

        // Integer Random.Range excludes the upper bound, so rand is already 0..Length-1 and the
        // clamp changes nothing.
        int rand = Mathf.Clamp(Random.Range(0, boosters.Length), 0, boosters.Length);
        // A roll of 1 starts no booster; the previous one has already been stopped above.
        if(rand == 1)
            return;
        
        boosters[rand].Use();
        currentBooster = boosters[rand];
    }

    public virtual void TryUseRandomBooster()
    {
        // Rolls 0..49: 13 switches to the transformer pawn, 14 to the dragon pawn and 5 starts a
        // random booster, each one chance in fifty; other rolls do nothing.
        int random = Random.Range(0, 50);
        switch(random)
        {
            case 13:
            {
                PlayerController.playerController.HardSwitchPawn(1);
                break;
            }
            case 14:
            {
                PlayerController.playerController.HardSwitchPawn(2);
                break;
            }
            case 5:
            {
                UseRandomBooster();
                break;
            }
        }
    }

    public virtual void ShotTarget(GameObject shotTarget)
    {

    }

    /// <summary>
    /// The layer setting applies to the whole scene; the re-enable is a coroutine on this pawn, so
    /// it only fires if this GameObject stays active for the whole delay.
    /// </summary>
    public virtual void IgnoreCollideObjectsForTime(float time)
    {
        IgnoreCollideObjects();
        StartCoroutine(Coroutines.InvokeActionWithDelay(time, DontIgnoreCollideObjects));
    }

    public virtual void IgnoreCollisionIfObstacleAhead()
    {

    }

    public virtual void IgnoreCollideObjects()
    {
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("CollideObjects"), true);
    }

    public virtual void DontIgnoreCollideObjects()
    {
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("CollideObjects"), false);
    }
}
