/*
 * A timed flying pawn that moves forward at a fixed speed, eases its height toward an adjustable
 * offset and stays at least 2 units above road hits below. Assemble, run from Start, resets the
 * components, camera, life timer and spawn effect. Update counts the timer down, and on expiry
 * with nothing ahead it asks PlayerController to switch to the default pawn and dies, as it also
 * does when hitting a tagged colliding object.
 */
using UnityEngine;

public class DragonPawn : PlayerPawn {

    [SerializeField]
    private Vector3 baseDir;
    [SerializeField]
    private LayerMask roadLayer;
    float lifeTimer;

    private Vector3 targetDirection;

    private float heightOffset = 5;

    [SerializeField]
    private float heightOffsetMin = 5;
    [SerializeField]
    private float heightOffsetMax = 20;
    [SerializeField]
    private float heightOffsetStep = 2;

    [SerializeField]
    private float m_speed = 20;
    [SerializeField]
    private float m_verticalSpeed = 4;
    [SerializeField]
    private float m_rotationSpeed = 5;
    [SerializeField]
    private float m_lifeTime = 20;

    /// <summary>
    /// Kept between heightOffsetMin and heightOffsetMax, so a crouch at the top lowers it at once.
    /// </summary>
    private float HeightOffset
    {
        get
        {
            return Mathf.Clamp(heightOffset, heightOffsetMin, heightOffsetMax);
        }
        set
        {
            heightOffset = Mathf.Clamp(value, heightOffsetMin, heightOffsetMax);
        }
    }

    /// <summary>
    /// A fixed value built from the configured speeds, not the rigidbody's motion: with defaults
    /// (0, 4, 20).
    /// </summary>
    public override Vector3 GetVelocity
    {
        get
        {
            return new Vector3(0, m_verticalSpeed, m_speed);
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        Assemble();
    }

    public override void Assemble()
    {
        base.Assemble();
        // Assemble can run more than once, so components are fetched only when missing.
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        if (camera == null)
        {
            camera = CameraFollow.playerCamera;
        }

        GetComponent<Collider>().enabled = true;
        gameObject.SetActive(true);
        rbody.WakeUp();

        isAlive = true;
        animator.SetTrigger("ToIdle");

        camera.settings = cameraSettings;

        lifeTimer = m_lifeTime;
        SpawnSpawnParticle();
    }

    public void SpawnSpawnParticle()
    {
        GameObject spawnEffect = ParticlesManager.particlesManager.GetParticleByName("WeaponUpgrade");
        spawnEffect.transform.parent = rbody.transform;
        spawnEffect.transform.localPosition = Vector3.zero;
        spawnEffect.GetComponent<Particle>().Activate();
    }

    protected override void Update()
    {
        base.Update();

        if (!isAlive) return;

        lifeTimer -= Time.deltaTime;
        if (lifeTimer < 0)
        {
            // Expiry waits while a radius 2 sphere cast 4 units forward hits anything, so the
            // check repeats every frame until the way is clear.
            if (!Physics.SphereCast(new Ray(Location, Vector3.forward), 2, 4))
            {
                PlayerController.playerController.SwitchToDefaultPawnSoftly();

                Die();
            }
        }
    }

    protected void FixedUpdate()
    {
        if (!isAlive) return;

        Vector3 moveDirection = transform.forward;

        transform.Translate(Vector3.forward * m_speed * Time.deltaTime);

        Vector3 pos = transform.position;

        // Eases toward HeightOffset as an absolute world y: at y 5, target 9, rate 4 and a 0.02 s
        // step, y moves 8% of the gap, to 5.32.
        pos.y = Mathf.Lerp(pos.y, HeightOffset, m_verticalSpeed * Time.deltaTime);
        RaycastHit hit;
        if (PhysicsExtension.MultiRaycast(transform.position, Vector3.down, out hit, Mathf.Infinity, roadLayer, 3))
        {
            // Road clearance overrides the eased height, so y never drops below 2 above the hit.
            pos.y = Mathf.Clamp(pos.y, hit.point.y + 2, Mathf.Infinity);

            // Turns the heading gradually toward baseDir mirrored about the road normal.
            moveDirection = Vector3.Lerp(moveDirection, Vector3.Reflect(baseDir, hit.normal), m_rotationSpeed * Time.deltaTime);
        }

        transform.position = pos;
        transform.forward = moveDirection;
    }

    public override void Jump()
    {
        base.Jump();
        // The upward nudge only sets FixedUpdate's starting direction, which then turns back
        // toward the road-based one.
        HeightOffset += heightOffsetStep;
        transform.forward += new Vector3(0, 0.8f, 0);
    }

    public override void Crouch()
    {
        base.Crouch();
        HeightOffset -= heightOffsetStep;
        transform.forward -= new Vector3(0, 0.8f, 0);
    }

    private void OnCollisionEnter(Collision col)
    {
        Hit(col.collider);
    }

    public override void Hit(Collider col)
    {
        base.Hit(col);

        // Only tagged objects carrying CollidingObject end both; other hits just reach base.Hit.
        if (col.CompareTag("collideObject") && col.GetComponent<CollidingObject>() != null)
        {
            PlayerController.playerController.SwitchToDefaultPawnSoftly();
            col.GetComponent<CollidingObject>().Die();
            Die();
        }
    }

    public override void Sleep()
    {
        base.Sleep();
        // Sleeping kills the pawn; only Assemble makes it alive again.
        Die();
    }

    public override void Die()
    {
        base.Die();
        animator.SetTrigger("Die");
        GetComponent<Collider>().enabled = false;
        rbody.Sleep();
    }

    public void DestroySelf()
    {
        // Deactivates instead of destroying, so Assemble can reactivate it.
        gameObject.SetActive(false);
    }
}
