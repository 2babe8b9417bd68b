/*
 * Flying object that dies and destroys itself on any shot, whatever the damage; Hit does nothing.
 */
using UnityEngine;

public class WoodenBox : FlyingObject{

	
	public override void GotShot(int damage = 1)
	{
		Die ();
	}

	public override void Die()
	{
		base.Die();
        Destroy(this.gameObject);
	}

	public override void Hit()
	{
		return;
	}
}
