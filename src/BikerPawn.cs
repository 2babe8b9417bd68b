/*
 * Player pawn that rides a BasicBicycle. It relays jump, crouch, shift and fire to the bike, the
 * camera distance and the animation, and handles damage, death and respawn. Awake gathers the
 * rigidbody, ragdoll and hand controller and builds the gun. Start hides the ragdoll and calls
 * Assemble, which puts the bike on the ground and subscribes Hit to the bike's onHit. LateUpdate
 * counts down the shooting and shift cooldown timers and keeps the rigidbody at x = 0. Die
 * respawns the player while shifting, and otherwise swaps in the ragdoll and notifies
 * PlayerController. Sleep unsubscribes Hit.
 */
using UnityEngine;

public class BikerPawn : PlayerPawn
{
    [SerializeField]
    BasicBicycle bicycle;
    [SerializeField]
    Transform character;
    Ragdoll characterRagdoll;
    /// <summary>
    /// Seconds between shifts; ReadyToShifting is true once shiftCoolDownTimer has counted down to
    /// 0 or below.
    /// </summary>
    protected float ShiftCoolDownTime = 20;
    protected float shiftCoolDownTimer = 0;
    [SerializeField]
    GunControllerClass.GunCtrl PlayerGun;
    float shootingAnimTimer = 0;
    float shootingAnimTime = 0.5f;
    [SerializeField]
    PlayerAnimation animation;
    float startHeightFromTheGround = 2;

    [SerializeField]
    LayerMask ignoreCollisionMask;

    public bool ReadyToShifting()
    {
        return shiftCoolDownTimer <= 0;
    }

    public BasicBicycle GetBike
    {
        get
        {
            return bicycle;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        PlayerGun.onGunChange += UseGunUpgradeParticle;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        PlayerGun.onGunChange -= UseGunUpgradeParticle;
    }

    protected override void Awake()
    {
        // This reads the inspector-assigned bicycle before the next line reassigns it from the
        // children.
        rbody = bicycle.gameObject.GetComponent<Rigidbody>();
        bicycle = GetComponentInChildren<BasicBicycle>();
        characterRagdoll = GetComponentInChildren<Ragdoll>();
        handCtrl = GetComponentInChildren<HandCtrl>();
        PlayerGun.CreateGun();
    }

    protected override void Start()
    {
        base.Start();
        canDie = true;
        camera = CameraFollow.playerCamera;
        characterRagdoll.gameObject.SetActive(false);
        Assemble();
    }

    public override void Assemble()
    {
        base.Assemble();
        rbody.transform.SetToGround(startHeightFromTheGround, 0.5f);
        camera.settings = cameraSettings;
        bicycle.SetBikeToDefault();
        cameraSettings.m_cameraMode = CameraSettings.CameraMode.steadycam;
        // Sleep removes this handler, so each Assemble that follows a Sleep leaves exactly one
        // subscription.
        bicycle.onHit += Hit;
        IgnoreCollideObjectsForTime(3);
    }

    public float ShootingAnimTimer
    {
        get
        {
            return shootingAnimTimer;
        }
		
        set
        {
            shootingAnimTimer = value;
        }
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        // While driving, the pawn is forced to idle with the normal camera distance. A landing is
        // played only when the previous animation was a jump.
        if (bicycle != null && bicycle.BikeState == BasicBicycle.BikeStates.Driving)
        {
            if (animation.AnimationState != PlayerAnimation.AnimStates.idle)
            {
                animation.AnimationState = PlayerAnimation.AnimStates.idle;
                if (animation.LastState == PlayerAnimation.AnimStates.jump)
                {
                    animation.Land();
                }
            }
            if (camera.CameraDistance != CameraFollow.CameraXPosition.normal)
            {
                camera.CameraDistance = CameraFollow.CameraXPosition.normal;
            }
        }
        // Fire sets this timer to 0.5. It counts down while positive, and on the frame it is
        // negative the shoot animation stops and the timer resets to 0. An exact 0 runs neither
        // branch.
        if (handCtrl != null && shootingAnimTimer > 0)
        {
            shootingAnimTimer -= Time.deltaTime;
            handCtrl.UpdateHand();
        }
        else if (handCtrl != null && shootingAnimTimer < 0)
        {
            shootingAnimTimer = 0;
            animation.Shoot(false);
        }

        if(shiftCoolDownTimer > 0)
        {
            shiftCoolDownTimer -= Time.deltaTime;
        }

        // Pinning x to 0 keeps the rider moving only in the y–z plane.
        rbody.transform.position = new Vector3(0, rbody.transform.position.y, rbody.transform.position.z);
    }

    public override void Jump()
    {
        base.Jump();
        camera.CameraDistance = CameraFollow.CameraXPosition.far;
        bicycle.Jump();
        animation.AnimationState = PlayerAnimation.AnimStates.jump;
    }

    public override void Crouch()
    {
        base.Crouch();
        camera.CameraDistance = CameraFollow.CameraXPosition.close;
        bicycle.Crouch();
        animation.AnimationState = PlayerAnimation.AnimStates.crouch;
    }

    public override void Shift()
    {
        base.Shift();
        // For example, shifting sets the cooldown to 20, and LateUpdate subtracts deltaTime until
        // it reaches 0 about 20 seconds later. Calls made during that time only run base.Shift.
        if (shiftCoolDownTimer <= 0)
        {
            camera.CameraDistance = CameraFollow.CameraXPosition.far;
            bicycle.Shift();
            shiftCoolDownTimer = ShiftCoolDownTime;
        }

    }

    public override void LoseShift()
    {
        base.LoseShift();
        bicycle.LoseShift();
    }


    public override void Fire()
    {
        base.Fire();
        // Shots happen only when InputController.MouseRatio.x is above 0.5.
        if (InputController.MouseRatio.x > 0.5f)
        {
            shootingAnimTimer = shootingAnimTime;
            PlayerGun.Shoot();
            animation.Shoot(true);
        }
    }

    public override void Damage(int damage = 1)
    {
        base.Damage(damage);
        // Health is reduced here after base.Damage, and death follows at 0 or below.
        Health -= damage;
        if (Health <= 0)
        {
            Die();
        }
    }

    public override void Reset()
    {
        base.Reset();
        characterRagdoll.SetBonesToDefault();
        characterRagdoll.gameObject.SetActive(false);
        isAlive = true;
        character.gameObject.SetActive(true);
        bicycle.BikeState = BasicBicycle.BikeStates.None;
        if (CurrentBooster != null)
        {
            CurrentBooster.Stop();
        }
    }

    public override void Die()
    {
        // A lethal event while shifting does not kill. The player is moved to a safe block and the
        // screen fades from white to transparent over 0.5 seconds.
        if (bicycle.BikeState == BasicBicycle.BikeStates.Shifting)
        {
            PlayerController.playerController.SpawnOnSafeBlock();
            StartCoroutine(CameraImageEffects.cameraImageEffects.Fade.exec_FadeToColor(Color.white, new Color(0, 0, 0, 0), 0.5f));
        }
        else
        {
            isAlive = false;
            bicycle.BikeState = BasicBicycle.BikeStates.Dead;
            PlayerController.playerController.UnbindDelegates(this);
            if (characterRagdoll != null && character != null)
            {

                characterRagdoll.gameObject.SetActive(true);
                // The ragdoll copies the character's pose and receives the vector (0, 0, -1) × 50,
                // which points 50 units along -z.
                characterRagdoll.CopyRagdollFromCharacterAndActivate(character, new Vector3(0, 0, -1) * 50);
                character.gameObject.SetActive(false);
            }
            cameraSettings.m_cameraMode = CameraSettings.CameraMode.handheld;
            camera.CameraDistance = CameraFollow.CameraXPosition.close;

            print("dead");
            // Keeps the pitch and zeroes yaw and roll.
            rbody.transform.eulerAngles = new Vector3(rbody.transform.eulerAngles.x, 0, 0);
            PlayerGun.GetGun().SetActive(false);
            cameraSettings.sideSpeed = 0;

            PlayerController.playerController.Die();
        }
    }

    public override void Hit(Collider col)
    {
        base.Hit(col);
        if (isAlive)
        {
            // Only objects tagged collideObject or Road kill, and only while alive and canDie is
            // true.
            if (col.CompareTag("collideObject") || col.CompareTag("Road"))
            {
                if (canDie)
                {
                    Die();
                }
            }
        }
    }

    public override void Sleep()
    {
        base.Sleep();
        bicycle.onHit -= Hit;
        // Moves the bike far below and behind the play area, out of the way.
        bicycle.transform.position = new Vector3(0, -1448, -1448);
        if(CurrentBooster != null)
        {
            CurrentBooster.Stop();
        }
    }

    public override void ShotTarget(GameObject shotTarget)
    {
        base.ShotTarget(shotTarget);
        PlayerGun.UpgradeGun();
    }

    public override void IgnoreCollideObjectsForTime(float time)
    {
        // If the mask finds no collider within a radius-2 sphere 2 units ahead, collisions with
        // obstacles are restored immediately. The time argument is not read here.
        if (!Physics.CheckSphere(Location + Vector3.forward * 2, 2, ignoreCollisionMask))
        {
            DontIgnoreCollideObjects();
        }
    }

    protected void UseGunUpgradeParticle()
    {
        // The particle is parented to the bike's rigidbody at its origin, so it follows the rider.
        GameObject particle = ParticlesManager.particlesManager.GetParticleByName("WeaponUpgrade");
        particle.transform.parent = rbody.transform;
        particle.transform.localPosition = Vector3.zero;
        particle.GetComponent<Particle>().Activate();
    }
}
