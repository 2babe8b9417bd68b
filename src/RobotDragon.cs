/*
 * Drives a flying enemy that advances along its local forward axis, which Start points toward
 * world back, while hugging the road below it. Each Move keeps it at least two units above the
 * road hit point and eases its facing toward the road slope, then kills it once six seconds have
 * passed. Death plays the Die animation, disables the collider and stops further movement.
 */
using UnityEngine;

public class RobotDragon : FlyingObject 
{
    private Animator animator;


    private float lifeTimer;
    private float lifeTime = 6;


    private bool alive;


    private float startHeightOffset = 4.7f;

    LayerMask roadLayer;

    protected override void Start()
    {
        base.Start();

        animator = GetComponent<Animator>();
        transform.forward = Vector3.back;
        alive = true;

        transform.SetToGround(startHeightOffset);

        roadLayer = LayerMask.GetMask("Road");
    }

    protected override void Move()
    {
        if (!alive) return;
        base.Move();

        Vector3 moveDir = new Vector3();
        moveDir.z = speed;
        transform.Translate(moveDir * Time.deltaTime);

        Vector3 tPos = transform.position;

        Vector3 newForward = transform.forward;

        RaycastHit hit;
        // On flat road, reflecting back about an up normal gives back again, so the dragon stays
        // level; a sloped normal tilts it.
        if (PhysicsExtension.MultiRaycast(transform.position, Vector3.down, out hit, Mathf.Infinity, roadLayer))
        {
            tPos.y = Mathf.Clamp(tPos.y, hit.point.y + 2, Mathf.Infinity);

            newForward = Vector3.Lerp(newForward, Vector3.Reflect(Vector3.back, hit.normal), 2 * Time.deltaTime);
        }

        transform.position = tPos;

        transform.forward = newForward;

        if ((lifeTimer += Time.deltaTime) > lifeTime)
        {
            Die();
        }

    }

    public override void Die()
    {
        animator.SetTrigger("Die");

        GetComponent<Collider>().enabled = false;
        alive = false;
    }

    public override void Hit()
    {
        base.Hit();
    }

    public override void GotShot(int damage = 1)
    {
    }


    void DestroySelf()
    {
        Destroy(gameObject);
    }

}
