/*
 * Flying enemy that bobs up and down within a height band fixed above the ground under its spawn
 * point while the base class moves it forward, and that is destroyed when it dies.
 */
using UnityEngine;

public class Ufo : FlyingObject
{
    private int health = 1;
    private const float Speed = 2f;
    private float minHeight;
    private float maxHeight;
    private const float MinGroundDistance = 3f;
    private const float maxHeightDistance = 5f;
    [SerializeField]
    private LayerMask groundCheckLayers;

    protected override void Start()
    {
        base.Start();
        RaycastHit hit;
        // Ground is sampled once; e.g. a ground hit at y 1 gives a band of 4 to 9, and with no hit
        // the band is 0 to 5.
        if (Physics.Raycast(transform.position, Vector3.down, out hit, Mathf.Infinity, groundCheckLayers))
        {
            minHeight = hit.point.y + MinGroundDistance;
            maxHeight = minHeight + maxHeightDistance;
        }
        else
        {
            minHeight = 0f;
            maxHeight = maxHeightDistance;
		}
        // Rotate to face backwards
        transform.forward = Vector3.back;
	}

    protected override void Move()
    {
        var pos = transform.position;
        // Repeats every π seconds because Speed is 2.
        float t = Mathf.Sin(Time.time * Speed) / 2f + 0.5f; // t ranges from 0 to 1
        float height = Mathf.Lerp(minHeight, maxHeight, t);
        pos.y = height;
        transform.position = pos;

        // And move at the base speed
        base.Move();
    }

    public override void Die()
    {
        base.Die();
        Destroy(gameObject);
    }
}
