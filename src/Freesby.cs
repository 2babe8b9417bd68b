/*
 * Launches a frisbee from a point on x 0 ahead of the player and flies it forward. Its nose dips
 * while it is more than 12 units beyond the player, then rises. It is removed after five seconds.
 */
using UnityEngine;

public class Freesby : FlyingObject
{
    private float timer;
    private float zOffset = 12;

    private float rotationSpeed = 2;
    private float LifeTime = 5;
    private float startHeight = 6.5f;
    private float hitTime = 3; //In seconds

    protected override void Start()
    {
        base.Start();
        transform.LookAt(PlayerController.playerController.GetPlayer.Location);

        Vector3 tr = transform.position;
        // This is the distance covered in hitTime. For example, speed 10 and hitTime 3 put the
        // frisbee 30 units ahead of the player.
        float dist = speed * hitTime;
        tr.z = PlayerController.playerController.GetPlayer.Location.z + dist;
        tr.x = 0;
        transform.position = tr;

        transform.SetToGround(startHeight, 0);
    }
    protected override void Move()
    {
        base.Move();

        Vector3 moveDirection = new Vector3();
        Vector3 fw = transform.forward;

        moveDirection.z = speed;

        if (PlayerController.playerController.GetPlayer.Location.z + zOffset < transform.position.z)
        {
            // The lerp eases the forward's y toward -0.5, tilting the path down; Translate below
            // then moves along this tilted forward.
            fw.y = Mathf.Lerp(fw.y, -0.5f, rotationSpeed * Time.deltaTime);
        }
        else
        {
            fw.y = Mathf.Lerp(fw.y, 0.5f, rotationSpeed * Time.deltaTime);
        }

        transform.forward = fw;

        transform.Translate(moveDirection * Time.deltaTime);

        timer += Time.deltaTime;
        if (timer > LifeTime)
        {
            Die();
        }
    }

    public override void GotShot(int damage = 1)
    {
        base.GotShot(1);
    }

    public override void Hit()
    {
        base.Hit();
    }
}
