/*
 * Moves a bouncing ball each frame. It sinks at a constant rate and gets a fresh upward boost
 * whenever a short downward ray finds ground within its radius. It never drops below the floor
 * height found once in Start.
 */
using UnityEngine;

public class Ball : FlyingObject
{
    private float JumpPower = 10;
    private float Gravity = 5;
    [SerializeField]
    private LayerMask RaycastHitLayers;
    private SphereCollider collider;
    private float JumpAcceleration;

    private float minHeight;

    protected override void Start()
    {
        base.Start();

        collider = GetComponent<SphereCollider>();

        RaycastHit hit;
        // An infinite downward ray at start finds the lowest height the ball may reach; with no
        // hit the floor is height 0.
        if (Physics.Raycast(transform.position, Vector3.down, out hit, Mathf.Infinity, RaycastHitLayers))
        {
            minHeight = hit.point.y;
        }
        else
            minHeight = 0;
    }

    protected override void Move()
    {
        base.Move();
        Vector3 pos = transform.position;
        
        
        RaycastHit hit;
        // Touching ground restores the full boost. For example, with JumpPower 10 and Gravity 5
        // the ball rises at 5 units per second, peaks after one second, and sinks at the full 5
        // after two.
        if (Physics.Raycast(new Ray(pos, Vector3.down), out hit, collider.radius, RaycastHitLayers))
        {
            JumpAcceleration = JumpPower;
        }


        pos.y += (-Gravity + JumpAcceleration) * Time.deltaTime;
        pos.y = Mathf.Clamp(pos.y, minHeight, Mathf.Infinity);

        if (JumpAcceleration > 0)
        {
            JumpAcceleration -= Gravity * Time.deltaTime;
        }


        transform.position = pos;



    }


}
