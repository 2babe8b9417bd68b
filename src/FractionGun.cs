/*
 * Shotgun-style weapon that fires a vertical fan of pooled bullets per shot, then reloads.
 */
using UnityEngine;
using System.Collections;

public class FractionGun : Weapon {
	const int ShootBulletsAmount = 5;
	const float ShootOffsetRange = 0.3f;

	float shootOffset = -ShootOffsetRange;

	protected override void Start(){
		base.Start();
		
		SetReloadTime = 0.5f;
	}

	//shoots a spread of free bullets from the pool
	public override IEnumerator FindFreeBullet ()
	{
		yield return new WaitForEndOfFrame ();
		int i = 0;
		int bulletsCount = 0; 

		// Scans the pool in order and fires free bullets until the count exceeds
		// ShootBulletsAmount or the pool ends.
		while (bulletsCount <= ShootBulletsAmount  && i < AmmoPoolSize) {
			if(!ammoPool[i].IsAlive){
				Shoot(ammoPool[i]);
				bulletsCount++;
			}
			
			i++;
		}

		Reload ();
	}

	public override void Shoot(Ammo ammo){
		ammo.gameObject.SetActive(true);
		ammo.transform.position = MuzzlePosition;
		
		Vector3 shootDirection = MuzzleDirection;
		// The offset starts at -0.3 and grows by 0.12 per bullet, giving -0.3, -0.18, -0.06, 0.06
		// and so on. Reload resets it so each volley fans out from the same low angle.
		shootDirection.y += shootOffset;
		
		ammo.transform.forward = shootDirection;
		ammo.Activate();

		shootOffset += 0.12f;
	}

	public override void Reload ()
	{
		base.Reload ();
		shootOffset = -ShootOffsetRange;
	}
}
