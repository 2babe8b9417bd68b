/*
 * Moves a reusable projectile forward each frame and sphere-casts ahead for hits on shootLayers.
 * It switches itself off on the first hit or after LifeTime seconds. Activate arms it, and Update
 * then checks for a hit, advances the timer and moves it. OnCollide sends "GotShot" with Damage to
 * whatever was hit. Deactivate clears the timer so the object can be activated again.
 */
using UnityEngine;

public class Ammo : MonoBehaviour
{

    protected bool isAlive;
    protected float timer;

    protected bool collide;

    [SerializeField]
    protected LayerMask shootLayers;

    [SerializeField]
    protected float Speed = 100f;

    protected int Damage = 1;

    [SerializeField]
    protected float LifeTime = .3f;

    [SerializeField]
    protected float BulletRadius = .1f;

    protected float BulletRayDistance = .1f;

    protected float SetBulletRadius
    {
        set { BulletRadius = value; }
    }

    protected int SetDamage
    {
        set { Damage = value; }
    }

    protected float SetLifeTime
    {
        set { LifeTime = value; }
    }

    public bool IsAlive
    {
        get { return isAlive; }
    }

    // Use this for initialization
    protected virtual void Start()
    {
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, BulletRadius);
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        if (IsAlive)
        {
            CheckHit();

            timer += Time.deltaTime;
            // IsAnyTimeLeft stays true while timer is at most LifeTime, so with LifeTime 0.3 the
            // bullet turns off on the first frame after timer passes 0.3.
            if (!IsAnyTimeLeft()) Deactivate();

            transform.Translate(transform.forward * Speed * Time.deltaTime, Space.World);
            Vector3 pos = transform.position;
            // Forcing x to 0 after the move keeps the bullet on the world YZ plane.
            pos.x = 0f;
            transform.position = pos;
        }
    }

    protected virtual void FixedUpdate()
    {
    }

    protected bool IsAnyTimeLeft()
    {
        return timer > LifeTime ? false : true;
    }

    /// <summary>
    /// Checks colliders hit.
    /// </summary>
    /// <returns><c>false</c>, if nothing was hit <c>true</c>, if something was hit.</returns>
    protected virtual bool CheckHit()
    {
        RaycastHit hit;
        // The cast length is this frame's travel, Speed times deltaTime, for example 100 × 0.02 =
        // 2 units, so the sweep covers the distance Update moves it.
        if (Physics.SphereCast(new Ray(transform.position, transform.forward), BulletRadius, out hit,
            Speed * Time.deltaTime, shootLayers))
        {
            OnCollide(hit);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Applies trigger collide hit
    /// </summary>
    /// <param name="hit">A raycast result</param>
    protected virtual void OnCollide(RaycastHit hit)
    {
        // DontRequireReceiver lets the bullet hit colliders that have no GotShot handler without
        // raising an error.
        hit.collider.SendMessage("GotShot", Damage, SendMessageOptions.DontRequireReceiver);
        isAlive = false;
        Deactivate();
    }

    public virtual void Activate()
    {
        gameObject.SetActive(true);
        isAlive = true;
    }

    public virtual void Deactivate()
    {
        isAlive = false;

        timer = 0f;

        gameObject.SetActive(false);
    }

}
