/*
 * Ammo subclass whose Awake sets radius 0.7, damage 1 and lifetime 1.
 */
using UnityEngine;

public class FractionBullet : Ammo {

	void Awake(){
		SetBulletRadius = 0.7f;
		SetDamage = 1;
		SetLifeTime = 1f;
	}
}
