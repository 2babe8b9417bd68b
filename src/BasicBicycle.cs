/*
 * Drives a physics bicycle that pushes itself forward and can jump, double jump, crouch and shift.
 * Each action goes through the BikeState property, whose setter applies that state's side effects:
 * center of mass, shift braking, speed limit and coroutines. Update detects landing and plays
 * wheel sounds. FixedUpdate adds forward acceleration and caps horizontal speed. LateUpdate syncs
 * the wheel visuals and eases the rotation back upright. Speeds here are squared magnitudes.
 */
using UnityEngine;
using System.Collections;

public class BasicBicycle : MonoBehaviour
{
    /// <summary>
    /// The values are powers of two, but the code sets and compares one state at a time with ==.
    /// </summary>
    public enum BikeStates : int
    {
        None = 0, 
        Driving = 1, 
        Jumping = 2, 
        Crouching = 4, 
        Shifting = 8, 
        Dead = 16
    };


    [SerializeField]
	private WheelInfo RearWheel;
    [SerializeField]
	private WheelInfo FrontWheel;

	private float BikeHeight = 2f;

    [SerializeField]
    private Transform centerOfMass;

    [SerializeField]
	private float maxSpeed = 200f;
	private float limitSpeed;

	private Rigidbody BikeRB;

    [SerializeField]
	private float maxForwardForce = 3f;

	private float RotationLimit = 35f;

    [SerializeField]
    private Collider bikeCol;
    [SerializeField] 
    private BoxCollider BikeTopBoxCol;

    [SerializeField]
	private float JumpPower = 2500f, SecondJumpPower = 2000f;

	private float CrouchPower = 300f;

	private float CrouchTime = 2f;

	private float crouchTimer = 0f;

	private float bikeSpeed;

    private LayerMask collideObjects;

    private bool clampRotation;

	Vector3 crouchCenterOfMass = new Vector3(0f, -1f, 0f);

	private int jumpsCount;

	private bool beenOnGround; // Was bike been on ground before?

	[SerializeField]
	BikeTricks jumpTricks = new BikeTricks();

    [SerializeField]
    BikeShift shifting;


    [SerializeField, Header("Audio")]
    AudioSource wheelAudio, thumpAudio, whooshAudio;

    BikeStates bikeState = BikeStates.None;

	// Bike state
	public BikeStates BikeState {
		get {
			return bikeState; 
		}
		set {
			bikeState = value;
			if (value == BikeStates.Driving) {
				CenterOfMass = centerOfMass.localPosition;
				shifting.BrakeShiftSmoothly();
				limitSpeed = DefaultMaxSpeed;

			} else if (value == BikeStates.Jumping) {

				StopCrouching ();

				CenterOfMass = centerOfMass.localPosition;
				shifting.BrakeShiftSmoothly();

			} else if (value == BikeStates.Shifting) {

				StopCrouching ();

				CenterOfMass = shifting.CenterOfMass;
				StartCoroutine (shifting.Shift (this, BikeRB));

			} else if (value == BikeStates.Crouching) {

				shifting.BrakeShiftSmoothly();
				CenterOfMass = crouchCenterOfMass;
				StartCoroutine (exec_Crouch ());

			} else if(value == BikeStates.Dead){

				shifting.BrakeShiftSmoothly();

				BikeTopBoxCol.enabled = false;

				wheelAudio.Stop();
				thumpAudio.Stop();

				StopAllCoroutines ();
			}
		}
	}

	public float Speed
	{
		get{
			
			return bikeSpeed;
		}
	}

	public float DefaultMaxSpeed {
		get {
			return maxSpeed;
		}
	}

    public BikeShift _BikeShifting {
        get {
            return shifting;
        }
    }

	public float XZSpeed {
		get {
			Vector3 vec = BikeRB.velocity;
			vec.y = 0f;
			return vec.sqrMagnitude;
		}
	}

	public float LimitSpeed {
		get {
			return limitSpeed;
		}
		set {
			limitSpeed = value;
		}
	}

	public bool IsGrounded {

		get {
			return RearWheel.isGrounded || FrontWheel.isGrounded ? true : false;
		}
	}

    public Vector3 Location {

        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

	Vector3 CenterOfMass {
		
		set { 

			if(BikeRB != null)
				BikeRB.centerOfMass = value;
		}
	}

	public Vector3 GetVelocity {

		get {
			return BikeRB.velocity;
		}
	}

	public bool ClampRotation {
		get { 
			return clampRotation; 
		}
		set {
			clampRotation = value;
		}
	}

	public bool BeenOnGround {

		get {
			return beenOnGround;
		}
	}

	void Awake(){

        collideObjects = LayerMask.NameToLayer("CollideObjects");

		BikeRB = GetComponent<Rigidbody> ();

		RearWheel.Build ();
		FrontWheel.Build ();
	}

	void Start(){
		jumpTricks.Bike = this;
		jumpTricks.BikeRigidbody = BikeRB;
		SetBikeToDefault ();
	}

	void Update () {

		if (BikeState == BikeStates.Dead)
			return;


		if (IsGrounded) {

			// beenOnGround marks the first grounded frame after being airborne, so landing logic
			// and sounds run once per landing. A Jumping bike becomes Driving here, while
			// crouching and shifting keep their state.
			if (!beenOnGround) {

				if (BikeState != BikeStates.Crouching && BikeState != BikeStates.Shifting && bikeState != BikeStates.Driving) {
					
					BikeState = BikeStates.Driving;
				}

				beenOnGround = true;

				wheelAudio.Play();
				thumpAudio.Play();
			} 

		} else {

			wheelAudio.Pause();

			beenOnGround = false;
		}

		wheelAudio.pitch = Time.timeScale;
	}

	void LateUpdate (){

		RearWheel.ApplyLocalPositionToVisuals ();
		FrontWheel.ApplyLocalPositionToVisuals ();

		if (ClampRotation) {

			Vector3 vec = transform.eulerAngles;
			// Each frame pitch eases toward 0 at rate 1 and yaw at rate 2, both scaled by
			// deltaTime, and roll is zeroed.
			vec.x = Mathf.LerpAngle (vec.x, 0f, 1f * Time.deltaTime);
			vec.y = Mathf.LerpAngle (vec.y, 0f, 2f * Time.deltaTime);
			vec.z = 0f;
			transform.eulerAngles = vec;
		}
	}

	void FixedUpdate () {

		if (IsGrounded && BikeState != BikeStates.Dead) {
			// The force is along world Z in acceleration mode, so it ignores mass, and it is added
			// only while a wheel touches the ground.
			BikeRB.AddForce (Vector3.forward * maxForwardForce, ForceMode.Acceleration);

			LimitRigidbodyVelocityXZ (limitSpeed);

		}

		bikeSpeed = BikeRB.velocity.sqrMagnitude;
	}

	public void Jump(){
		
		// jumpsCount resets on any grounded call. A jump is therefore allowed on the ground, or
		// once more in the air after exactly one jump.
		jumpsCount = IsGrounded ? 0 : jumpsCount;

		if (IsGrounded || !IsGrounded && jumpsCount == 1) {
			
			Vector3 vel = BikeRB.velocity;
			// Vertical velocity is set, not added, to JumpPower divided by mass, for example 2500
			// / 100 = 25 on a body of mass 100.
			vel.y = JumpPower/BikeRB.mass;
			BikeRB.velocity = vel;

			StartCoroutine (jumpTricks.GetRandomTrick());
			jumpsCount++;

			BikeState = BikeStates.Jumping;

			whooshAudio.Play ();
			
		}

	}

	public void Shift(){
		if(BikeState != BikeStates.Shifting) BikeState = BikeStates.Shifting;
	}

    public void LoseShift()
    {
        shifting.BrakeShiftSmoothly();
    }

	public void Crouch(){
		if(BikeState != BikeStates.Crouching) BikeState = BikeStates.Crouching;
	}

	public void StopCrouching(){
		crouchTimer = 0f;
	}

	IEnumerator exec_Crouch(){

		crouchTimer = CrouchTime;

		BikeTopBoxCol.enabled = false;

		// The crouch lasts CrouchTime seconds, then continues while an upward sphere cast finds
		// something overhead, so the bike stays low under obstacles. StopCrouching zeroes the
		// timer, leaving only the overhead check. Any state change ends the loop.
		while (BikeState == BikeStates.Crouching && (crouchTimer > 0f || Physics.SphereCast(new Ray(transform.position, Vector3.up), BikeHeight, BikeHeight * 2f))) {

			BikeRB.AddForce (Vector3.down * CrouchPower);

			crouchTimer -= Time.deltaTime;

			yield return new WaitForEndOfFrame ();
		}
		// A shift started during the crouch keeps its state; otherwise the bike returns to
		// Driving, and the top collider comes back either way.
		if (BikeState != BikeStates.Shifting)
			BikeState = BikeStates.Driving;
		BikeTopBoxCol.enabled = true;
	}

	/// <summary>
	/// Sets the velocity limit
	/// </summary>
	/// <param name="maxSpeed">Max speed.</param>
	void LimitRigidbodyVelocityXZ (float maxSpeed) {

		Vector3 vel = BikeRB.velocity;
		vel.y = 0f;

		// Squared speed is compared with maxSpeed. With maxSpeed 200 and vel (0,0,20), 400 > 200,
		// so the factor √0.5 scales z to about 14.14. The squared speed becomes exactly 200, and y
		// is then restored from the rigidbody.
		if (vel.sqrMagnitude > maxSpeed ) {
			vel *= Mathf.Sqrt(maxSpeed / vel.sqrMagnitude);
			vel.y = BikeRB.velocity.y;
			BikeRB.velocity = vel; 
		}
	}

    public delegate void OnHit(Collider hit);

    public OnHit onHit;

    void OnCollisionEnter(Collision col){

        if (onHit != null)
            onHit(col.collider);
    }

	public virtual void SetBikeToDefault(){

		// The starting velocity is twice maxForwardForce along Z, which is 6 with the default 3.
		BikeRB.velocity = Vector3.forward * maxForwardForce * 2f;

		CenterOfMass = centerOfMass.localPosition;

		BikeState = BikeStates.Driving;

		ClampRotation = true;
	}

	void OnDisable(){
		StopAllCoroutines ();
	}
}
