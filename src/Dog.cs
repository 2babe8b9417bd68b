/*
 * Walks a dog back and forth along z on the ground. Each frame it snaps its height to the surface
 * a downward ray finds, and it reverses when a short sphere cast ahead hits something.
 */
using UnityEngine;

public class Dog : FlyingObject
{

    /// <summary>
    /// Defaults to left, so the dog starts walking toward minus z.
    /// </summary>
    private MovingSide movingSide;
    enum MovingSide { left, right };
    [SerializeField]
    private LayerMask RayCheckLayers;

    private int Health = 1;

    private float baseOffset = 0.5f;

    protected override void Start()
    {
        base.Start();

        transform.forward = Vector3.back;

    }
    protected override void Move()
    {
        Vector3 pos = transform.position;

        RaycastHit hit;
        if (Physics.Raycast(new Ray(pos + new Vector3(0, baseOffset), Vector3.down), out hit, Mathf.Infinity, RayCheckLayers))
        {
            pos.y = hit.point.y;
        }


        if (movingSide == MovingSide.left)
        {
            // A sphere of radius 1 is swept 2 units ahead; on a hit the dog only turns this frame
            // and moves again next frame.
            if (Physics.SphereCast(new Ray(pos + new Vector3(0, baseOffset), Vector3.back), 1, out hit, 2, RayCheckLayers))
            {
                movingSide = MovingSide.right;
            }
            else
            {
                pos.z -= speed * Time.deltaTime;
            }
        }
        else if (movingSide == MovingSide.right)
        {
            if (Physics.SphereCast(new Ray(pos + new Vector3(0, baseOffset), Vector3.forward), 1, out hit, 2, RayCheckLayers))
            {
                movingSide = MovingSide.left;
            }
            else
            {
                pos.z += speed * Time.deltaTime;
            }
        }

        transform.position = pos;

    }

    /// <summary>
    /// Left empty so collisions, which call Hit, do not kill the dog.
    /// </summary>
    public override void Hit()
    {
    }

    public override void GotShot(int damage = 1)
    {
        Health -= damage;
        if (Health <= 0)
            base.GotShot(damage);
    }
}
