/*
 * Adds a raycast helper that retries a cast several times.
 */
using UnityEngine;

namespace UnityEngine
{
	internal class PhysicsExtension {

		//MULTIRAYCAST METHOD
		//example : 
		//			if(PhysicsExtension.MultiRaycast (projectileSpawnPosition.position + offset, projectileSpawnPosition.forward, out hit, 5000,bulletsMask,3)){
		public static bool MultiRaycast(Vector3 origin,Vector3 direction, out RaycastHit hit, float distance,LayerMask layer,int maxIter = 3){
			// The out parameter must be set before returning, even when maxIter is 0.
			hit = new RaycastHit ();

			// Each attempt casts the same ray. The first hit returns true with hit filled, and
			// otherwise the method returns false after maxIter misses.
			for(int i = 0; i < maxIter; i++){
				if(Physics.Raycast (origin, direction, out hit, distance, layer)){
					return true;
				}
			}

			return false;
		}
	}
}
