/*
 * Throws a spinning boomerang toward world minus z at forwardSpeed. Once it is more than 40 units
 * past the player's z, it turns back along plus z at backwardSpeed. It is removed after six
 * seconds, and movement runs from FixedUpdate rather than Update.
 */
using UnityEngine;

public class Boomerang : FlyingObject
{
    [SerializeField]
    private float forwardSpeed = 15;
    [SerializeField]
    private float backwardSpeed = 40;

    [SerializeField]
    private float rotationSpeed = 25;

    private Vector3 moveDirection = Vector3.back;
    private float moveBackDistance = 40;

    private const float lifeTime = 6;
    private float lifeTimer = lifeTime;

    private float startHeight = 4;
    protected override void Start()
    {
        base.Start();

        transform.forward = Vector3.back;
        speed = forwardSpeed;

        transform.SetToGround(startHeight, 0);

    }

    protected override void Update()
    {
    }

    void FixedUpdate()
    {
        Move();
    }

    protected override void Move()
    {
        base.Move();


        lifeTimer -= Time.deltaTime;
        if (lifeTimer < 0)
        {
            Die();
        }


        Vector3 myRotationVector = new Vector3(-moveDirection.z, 0, 0);
        // Spin rate is rotationSpeed times speed: 375 degrees per second outbound and 1000 on
        // return, with the spin reversing when moveDirection flips.
        transform.Rotate(myRotationVector * (rotationSpeed * speed) * Time.deltaTime);

        // True once the boomerang's z plus 40 is below the player's z. For example, a player at 0
        // and a boomerang at -41 give -1 < 0.
        if (IsBehindZPosition(PlayerController.playerController.GetPlayer.Location.z, transform.position.z + moveBackDistance))
        {
            moveDirection = Vector3.forward;
            speed = backwardSpeed;
        }

        transform.Translate(moveDirection * speed * Time.deltaTime, Space.World);
    }

    bool IsBehindZPosition(float z, float myZ)
    {
        return myZ < z ? true : false;
    }
}
