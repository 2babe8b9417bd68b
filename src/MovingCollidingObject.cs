/*
 * Flying object moved by its rigidbody: each Move sets z velocity to speed while keeping x and y,
 * and after ten seconds calls Die, which destroys it; only Player-tagged collisions reach the base
 * handler.
 */
using UnityEngine;

public class MovingCollidingObject : FlyingObject
{
	Rigidbody m_rigidbody;

	float lifeTime = 10;
	protected virtual void Start()
	{
		m_rigidbody = GetComponent <Rigidbody>();
	}
	protected override void Move()
    {
		lifeTime -= Time.deltaTime;
		if (lifeTime < 0)
		{
			Die();
		}
        Vector3 velocity = m_rigidbody.velocity;
        velocity.z = speed;
		m_rigidbody.velocity = velocity;
	}
	protected override void OnCollisionEnter(Collision col)
	{
		if (col.gameObject.CompareTag("Player"))
			base.OnCollisionEnter(col);
	}
	public override void Die()
	{
		base.Die();
        Destroy(this.gameObject);
	}
}
