/*
 * Runs a player-controlled bear that moves forward on its own and turns to follow the ground
 * slope. It can jump, crouch under obstacles and throw its weapon toward the mouse, and it dies on
 * contact with obstacles. Each override calls the PlayerPawn base first. Update caches whether the
 * bear is grounded, and FixedUpdate and Jump read that cached value. SetBearState drives the
 * animator, crouching swaps the sphere collider between two saved settings, and Die hands control
 * back to the player controller and leaves a ragdoll in the bear's place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BearPawn : PlayerPawn
{
    public enum BearStates : int { dead, idle, crouch, jump }
    /// <summary>
    /// Holds a center and radius that are pasted onto the runtime SphereCollider; one copy is kept
    /// for standing and one for crouching.
    /// </summary>
    [System.Serializable]
    private struct sphereColliderSettings
    {

        public Vector3 Center
        {
            get
            {
                return center;
            }
        }
        public float Raduis
        {
            get
            {
                return raduis;
            }
        }

        [SerializeField]
        Vector3 center;
        [SerializeField]
        float raduis;

        public void PasteToSphereCollider(SphereCollider col)
        {
            col.center = Center;
            col.radius = Raduis;
        }
    }

    [SerializeField]
    float m_speed = 15f;
    [SerializeField]
    float m_jumpPower = 10f;

    bool isGrounded;

    [SerializeField]
    Vector3 baseDir;

    [SerializeField]
    LayerMask roadLayer;
    [SerializeField]
    LayerMask walkLayers;

    [SerializeField]
    Weapon weapon;


    [SerializeField]
    sphereColliderSettings normalSphereColliderSettings;
    [SerializeField]
    sphereColliderSettings crouchSphereColliderSettings;

    SphereCollider sphereCollider;

    [SerializeField]
    Transform characterRoot;
    [SerializeField]
    Ragdoll ragdoll;

    /// <summary>
    /// Shows if bear is crouching
    /// </summary>
    bool crouching = false; 

    /// <summary>
    /// Получает состояние медведя
    /// </summary>
    /// <value>Состояние медведя</value>
    public BearStates GetBearState{
        get
        {
            return bearState;
        }
    }

    BearStates bearState;

    protected override void Start()
    {
        base.Start();

        // sphereCollider is assigned only here, so Start adds the collider that Assemble and the
        // crouch routine paste their settings into.
        if (sphereCollider == null)
        {
            sphereCollider = gameObject.AddComponent<SphereCollider>();
        }

        Assemble();
    }

    public override void Assemble()
    {
        base.Assemble();

        if (animator == null)
            animator = GetComponent<Animator>();

        if (camera == null)
            camera = CameraFollow.playerCamera;

        // Assemble brings the bear back from death or sleep. It hides the ragdoll, re-enables the
        // collider and the object, wakes the rigidbody, restores the standing collider and applies
        // cameraSettings to the camera.
        if (ragdoll != null)
            ragdoll.gameObject.SetActive(false);

        GetComponent<Collider>().enabled = true;

        gameObject.SetActive(true);

        rbody.WakeUp();

        isAlive = true;
         
        normalSphereColliderSettings.PasteToSphereCollider(sphereCollider);

        camera.settings = cameraSettings;

    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (!isAlive)
            return;
        
        Vector3 velocity = rbody.velocity;

        // On the ground, velocity is replaced by forward × m_speed, keeping the rigidbody's
        // vertical speed.
        if(isGrounded)
        {
            velocity = transform.forward * m_speed;
            velocity.y = rbody.velocity.y;
        }

        // Squared speed is compared with m_speed. With m_speed 15, any velocity faster than about
        // 3.87 has its z set to 15, in the air as well as on the ground.
        if (velocity.sqrMagnitude > m_speed)
        {
            velocity.z = m_speed;
        }
        rbody.velocity = velocity;

    }

    public bool IsGrounded()
    {

        // The ray starts 1 unit above the pivot and is 2 units long, so ground up to 1 unit below
        // the pivot counts as grounded.
        return Physics.Raycast(new Ray(transform.position + new Vector3(0f, 1f, 0f),Vector3.down), 2f, walkLayers);
    }

    protected override void Update()
    {
        base.Update();

        if (!IsAlive)
            return;

        isGrounded = IsGrounded();

        Vector3 dir = transform.forward;

        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, Mathf.Infinity, walkLayers))
        {
            // baseDir is reflected off the ground normal below the bear, and the facing turns
            // toward the result by 5 × deltaTime per frame. On flat ground with an upward normal,
            // the reflection flips the sign of baseDir's y.
            dir = Vector3.Lerp(dir, Vector3.Reflect(baseDir, hit.normal), 5f * Time.deltaTime);
        }
        transform.forward = dir;
    }

    /// <summary>
    /// Loads jump to <c>rbody</c> 
    /// </summary>
    public override void Jump()
    {
        base.Jump();

        // isGrounded is the value cached in the last Update, not a fresh check.
        if(isGrounded)
        {
            Vector3 vel = rbody.velocity;
            vel.y = m_jumpPower;
            rbody.velocity = vel;

            SetBearState( BearStates.jump);
        }
    }

    /// <summary>
    /// Shortens the colliders and make bear sleep under the obstalcles
    /// </summary>
    public override void Crouch()
    {
        base.Crouch();
        // exec_Crouch swaps in the crouch collider for at least 3 seconds, then keeps crouching
        // while an upward sphere cast hits something. A jump calls SetBearState(jump), which
        // clears crouching. The loop then ends on its next frame, restoring the standing collider
        // and the idle state.
        StartCoroutine(exec_Crouch());
    }

    IEnumerator exec_Crouch(){

        crouchSphereColliderSettings.PasteToSphereCollider(sphereCollider);

        float crouchTimer = 3f;

        crouching = true;

        SetBearState( BearStates.crouch);

        while (crouching && (crouchTimer > 0f || Physics.SphereCast(new Ray(transform.position, Vector3.up), normalSphereColliderSettings.Raduis / 2f, normalSphereColliderSettings.Raduis))) {

            crouchTimer -= Time.deltaTime;

            yield return new WaitForEndOfFrame ();
        }
        crouching = false;

        normalSphereColliderSettings.PasteToSphereCollider(sphereCollider);

        SetBearState( BearStates.idle);
    }

    #region Interface Callbacks

    void OnCollisionEnter(Collision collisionInfo)
    {
        Hit(collisionInfo.collider);
    }

    public override void Hit(Collider col)
    {
        base.Hit(col);

        // Only colliders tagged collideObject kill the bear, and only once, because isAlive is
        // cleared before Die.
        if (isAlive && col.CompareTag("collideObject"))
        {

            isAlive = false;
            Die();
        }
    }

    public override void Die()
    {
        base.Die();
        isAlive = false;

        PlayerController.playerController.UnbindDelegates(this);
        PlayerController.playerController.Die();

        GameObject star = ParticlesManager.particlesManager.GetParticleByName("HitStar");

        star.transform.position = transform.position;
        star.GetComponent<Particle>().Activate();

        if (ragdoll != null)
        {
            ragdoll.gameObject.SetActive(true);
            ragdoll.transform.parent = null;
            // The ragdoll is unparented and given the character's pose, with (0, 0.5, -0.5) × 200
            // = (0, 100, -100) passed in, before the bear object is hidden.
            ragdoll.CopyRagdollFromCharacterAndActivate(characterRoot, new Vector3(0f, 0.5f, -0.5f) * 200f);
        }

        gameObject.SetActive(false);
    }

    public override void Sleep()
    {
        base.Sleep();
        // Parks the bear far below and behind the play area before disabling it.
        transform.position = new Vector3(0f, -1999f, -1999f);

        gameObject.SetActive(false);
    }

    public override void Fire()
    {
        base.Fire();

        // Throws only when the mouse ratio's x is above 0.4 and the weapon is reloaded.
        if (InputController.MouseRatio.x > 0.4f && weapon.isReloaded)
        {
            Transform samogon = weapon.transform;

            // The plane has an X normal through the bear, so the mouse ray lands on the bear's YZ
            // plane. The weapon is then pitched toward that point, keeping its yaw and roll.
            Plane plane = new Plane(Vector3.right, transform.position);
            Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);

            Vector3 eulerAngles = new Vector3();
            float distance = 0;
            if (plane.Raycast(ray, out distance))
            {
                Vector3 mousePos = ray.GetPoint(distance);
                eulerAngles = Quaternion.LookRotation(mousePos - samogon.position).eulerAngles;
                eulerAngles.y = samogon.eulerAngles.y;
                eulerAngles.z = samogon.eulerAngles.z;
                samogon.eulerAngles = eulerAngles;
                samogon.ClampRotation(90f);
            }

            // ThrowObject only plays the animation; the shot itself is made by ThrowSamogon.
            StartCoroutine(ThrowObject());
        }
    }

    IEnumerator ThrowObject()
    {
        animator.SetTrigger("Throw");
        // Animator layer 1 is fully weighted for 0.2 seconds of frames, then cleared.
        animator.SetLayerWeight(1, 1f);

        float timer = 0.2f;

        while (timer > 0f)
        {
            timer -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        animator.SetLayerWeight(1, 0f);
    }

    public void ThrowSamogon()
    {
        weapon.Fire();
    }
    #endregion


    public BearStates SetBearState(BearStates state)
    {
        bearState = state;
        // Crouch sets animator state 1 and idle sets 0. Jump only clears the crouching flag, and
        // dead leaves the animator unchanged.
        switch (state)
        {
            case BearStates.dead: break;
            case BearStates.crouch:
                {
                    animator.SetInteger("state", 1);
                }
                break;
            case BearStates.jump:
                {
                    if (crouching)
                    {
                        crouching = false;
                    }
                }
                break;
            default: animator.SetInteger("state", 0); break;
        }

        Debug.Log(state);
        return state;
    }

}
