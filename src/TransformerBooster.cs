/*
 * Temporary player pawn. Assemble revives it, binds the follow camera with steadycam settings,
 * restores the mesh and collider, snaps it to the ground, triggers the landing animation and
 * spawns an upgrade particle. Update pushes it forward at a fixed z speed and bobs the camera
 * height. Once its lifetime has run out and nothing is ahead, it hands control back to the default
 * pawn and dies. Any collider it hits that carries a CollidingObject is killed.
 */
using UnityEngine;

public class TransformerBooster : PlayerPawn {

    [SerializeField] float speed = 10;
    [SerializeField] float lifeTime = 20;

    [SerializeField] GameObject mainMesh;

    private float lifeTimer;

    private Animator transformerAnimator;
    [SerializeField] Animation explosionAnim;

    /// <summary>
    /// These values bound the camera bob in Update: the offset height moves between 4 and 6 at an
    /// angular rate of 7.
    /// </summary>
    private float cameraShakeMaxHeight = 6; 
    private float cameraShakeMinHeight = 4;
    private float cameraShakeSpeed = 7;


    [SerializeField] [Header("Audio")] AudioSource footSteps;

    protected override void Awake()
    {
        base.Awake();
        transformerAnimator = GetComponent<Animator>();
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void Assemble()
    {
        base.Assemble();
        isAlive = true;
        camera = CameraFollow.playerCamera;
        camera.settings = cameraSettings;

        explosionAnim.gameObject.SetActive(false);
        mainMesh.SetActive(true);
        GetComponent<Collider>().enabled = true;
        rbody.WakeUp();

        lifeTimer = lifeTime;
        // The downward ray starts 10 units above the current position, so the pawn lands on the
        // ground even if it spawned below the surface.
        transform.SetToGround(0, 10);
        transformerAnimator.SetTrigger("LandFromAbove");

        cameraSettings.m_cameraMode = CameraSettings.CameraMode.steadycam;


        SpawnSpawnParticle();

    }

    public void SpawnSpawnParticle()
    {
        GameObject ps = ParticlesManager.particlesManager.GetParticleByName("WeaponUpgrade");

        // The particle is parented to the rigidbody's transform at zero local offset, so it
        // follows the pawn.
        ps.transform.parent = rbody.transform;
        ps.transform.localPosition = Vector3.zero;
        ps.GetComponent<Particle>().Activate();
    }

    protected override void Update()
    {
        base.Update();
        if (!isAlive)
            return;




        Vector3 vel = rbody.velocity;
        // Only z is overwritten, so gravity on y and any sideways x motion are kept.
        vel.z = speed;

        rbody.velocity = vel;


        // Sin/2 + 0.5 maps the sine into 0..1, so the height runs from 4 to 6. At Sin = 0 it is 5,
        // and one full cycle takes about 2π/7 ≈ 0.9 s.
        cameraSettings.Offset.y = Mathf.Lerp(cameraShakeMinHeight, cameraShakeMaxHeight, Mathf.Sin(cameraShakeSpeed * Time.time) / 2 + 0.5f);



        lifeTimer -= Time.deltaTime;

        // Once the lifetime has expired, a 20-unit ray cast forward from 4 units up must hit
        // nothing; while something is ahead, the pawn keeps running.
        if(lifeTimer < 0 && !Physics.Raycast(new Ray(Location + Vector3.up * 4, Vector3.forward),20))
        {
            // The default pawn is switched in before Die runs on this one.
            PlayerController.playerController.SwitchToDefaultPawnSoftly();
            Die();
        }
    }

    public override void Die()
    {
        base.Die();
        mainMesh.SetActive(false);

        explosionAnim.gameObject.SetActive(true);
        GetComponent<Collider>().enabled = false;
        rbody.Sleep();

        if (SoundsManager.soundsManager != null)
            SoundsManager.soundsManager.PlaySoundByName("Small_Explosion");
    }

    public override void Sleep()
    {
        base.Sleep();
        // Sleep also dies, so a slept pawn keeps its mesh hidden and its collider off until
        // Assemble restores them.
        Die();
    }

    private void OnCollisionEnter(Collision col)
    {
        Hit(col.collider);
    }

    public override void Hit(Collider col)
    {
        base.Hit(col);
        if (col.GetComponent<CollidingObject>() != null)
        {
            // Kills the object that was hit; the pawn's own state is handled only by base.Hit.
            col.GetComponent<CollidingObject>().Die();
        }

    }

    public override void Jump()
    {
        base.Jump();
        transformerAnimator.SetTrigger("Jump");
    }
    
    public void PlayFootStep()
    {
       
    }
}
