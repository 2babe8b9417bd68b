/*
 * Flies a bird along world minus z at its serialized speed and removes it once its age passes ten
 * seconds.
 */
using UnityEngine;

public class Bird : FlyingObject
{
    private float timer;
    private float LifeTime = 10;
    private float startHeight = 15;

    [SerializeField]
    private bool setHeightAuto = true;

    protected override void Start()
    {
        base.Start();

        if (GetComponent<BoxCollider>() != null)
        {
            // As a trigger the bird raises no OnCollisionEnter, so the collision-driven Hit path
            // does not run for it.
            GetComponent<BoxCollider>().isTrigger = true;
        }
        transform.forward = -Vector3.forward;

        if (setHeightAuto)
        {
            transform.SetToGround(startHeight, 0);
        }
    }

    protected override void Move()
    {
        base.Move();

        if (timer > LifeTime)
        {
            Die();
        }
        timer += Time.deltaTime;

        Vector3 moveDirection = new Vector3(0, 0, 0);

        moveDirection.z = speed;
        // The move is in local space, so it follows the forward direction set in Start.
        transform.Translate(moveDirection * Time.deltaTime);
    }

    public override void Die()
    {
        base.Die();
        Destroy(gameObject);
    }
}
