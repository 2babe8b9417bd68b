/*
 * Walking enemy. It faces world back and, on each Move, translates forward by speed and then
 * re-snaps to ground height. Die swaps the mesh for an explosion, disables the collider, spawns a
 * death particle and plays an explosion sound. Hit first reports this object to the player's
 * ShotTarget and then dies.
 */
using UnityEngine;

public class Transfomer : FlyingObject
{
    [SerializeField] GameObject mainMesh;
   
    [SerializeField] Animation explosionAnim;

    private Animator animator;
    private bool alive;

    [SerializeField] [Header("Audio")] AudioSource footSteps;

    protected override void Start()
    {
        base.Start();
        animator = GetComponent<Animator>();
        // Facing Vector3.back makes local +z point toward world -z, so the positive z in Move
        // carries it toward -z.
        transform.forward = Vector3.back;
        alive = true;
        explosionAnim.gameObject.SetActive(false);
        // The ray starts half a unit above the pivot, so it begins above the surface the object
        // stands on; a heightOffset of 0 puts the pivot exactly on the hit point.
        transform.SetToGround(0, 0.5f);
    }

    protected override void Move()
    {
        // Once dead, the early return skips base.Move as well.
        if (!alive)
            return;

        base.Move();
        Vector3 vel = new Vector3();

        vel.z = speed;

        transform.Translate(vel * Time.deltaTime);

        transform.SetToGround(0, 0.5f);
    }

    public override void Die()
    {
        mainMesh.SetActive(false);
        explosionAnim.gameObject.SetActive(true);
        GetComponent<Collider>().enabled = false;
        alive = false;
        SpawnDieParticle();

        if (SoundsManager.soundsManager != null)
            SoundsManager.soundsManager.PlaySoundByName("Small_Explosion");

    }

    public override void Hit()
    {
        PlayerController.playerController.GetPlayer.ShotTarget(gameObject);
        Die();
    }

    public void PlayFootStep()
    {
        
    }
}
