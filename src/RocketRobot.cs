/*
 * Hovers a rocket-firing enemy at a fixed offset from the player. It fires a rocket each time the
 * shoot delay elapses, until its rockets run out or its health drops to zero. After that it eases
 * back and away, and dies once it is far enough from the player. Update is overridden with an
 * empty body, and Move runs from FixedUpdate instead. GotShot subtracts damage from health and Hit
 * sets it to zero, and both lead to the retreat.
 */
using UnityEngine;

public class RocketRobot : FlyingObject
{


    [SerializeField]
    private float moveSpeed = 14;
    [SerializeField]
    private float moveOutSpeed = 3;

    [SerializeField]
    private Vector3 positionOffset = new Vector3(0, 6, 15);

    [SerializeField]
    private int health = 10;

    [SerializeField]
    [Header("shootCtrl")]
    private Transform robotGun;

    [SerializeField]
    private float shootDelay = 2;
    private float shootTimer;

    [SerializeField]
    private Transform muzzle;
    [SerializeField]
    private Rocket Rocket;

    [SerializeField]
    private int rocketsAmount = 3;

    [Header("Out Ctrl")]
    [SerializeField]
    private float moveOutOffsetZ = 40;
    [SerializeField]
    private float destroyDistance = 36;

    private bool isDone;

    protected override void Start()
    {
        base.Start();

        transform.forward = Vector3.back;

        speed = moveSpeed;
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

        var targetPos = PlayerController.playerController.GetPlayer.Location;
        // Move runs from FixedUpdate, so the step uses the fixed delta. At the default 0.02 with
        // speed 14, each step covers 28% of the remaining gap.
        var desiredPos = Vector3.Lerp(transform.position, targetPos + positionOffset, speed * Time.deltaTime);

        isDone = IsDone();

        if (IsReadyToShoot() && !isDone)
        {
            Shoot();
        }
        else if (isDone)
        {
            positionOffset.z = moveOutOffsetZ;
            speed = moveOutSpeed;

            // With the retreat offset (0, 6, 40) the settled distance is about 40.4, which is
            // beyond 36, so the robot dies as it closes in on that point.
            if(Vector3.Distance(targetPos,desiredPos) > destroyDistance)
            {
                Die();
            }
        }

        transform.position = desiredPos;

        robotGun.LookAt(targetPos, transform.up);
    }

    void Shoot()
    {
        rocketsAmount--;
        shootTimer = 0;

        var rocket = Instantiate(Rocket.gameObject, muzzle.position, Quaternion.identity) as GameObject;
        var robotRocket = rocket.GetComponent<Rocket>();
        robotRocket.transform.forward = muzzle.forward;
    }

    bool IsDone()
    {
        if (health > 0 && rocketsAmount > 0) return false;
        return true;
    }

    bool IsReadyToShoot()
    {
        shootTimer += Time.deltaTime;
        if (shootTimer > shootDelay) return true;

        return false;
    }

    public override void GotShot(int damage = 1)
    {
        health -= damage;
    }

    public override void Hit()
    {
        health = 0;
    }

}
