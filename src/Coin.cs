/*
 * Runs one pickup coin. It grows its first child from zero scale on enable and reacts only when an
 * alive player enters its trigger. On pickup it adds one coin, plays an optional sound and flash,
 * then shrinks the child and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class Coin : MonoBehaviour {

	protected virtual void OnEnable(){
		transform.GetChild (0).localScale = Vector3.zero;
		StartCoroutine (transform.GetChild (0).StretchToTargetScale (new Vector3 (1.0f, 1.0f, 1.0f), 2f));
	}

	protected virtual void OnDisable(){

	}

	protected virtual void OnTriggerEnter(Collider col){
		if (col.CompareTag ("Player")) {
			if (PlayerController.playerController.GetPlayer.IsAlive) {
				// Disabling the collider first stops a second trigger entry from counting this
				// coin again while it shrinks.
				GetComponent<Collider> ().enabled = false;
				PlayerController.playerController.AddCoins (1);

				//start coroutine and destroy object if it sizes to zero
				StartCoroutine (WaitUntilZero ());

				SoundsManager sm = SoundsManager.soundsManager;

				// The sound and particle managers are optional; a missing manager or effect just
				// skips that feedback.
				if (sm != null) {
					sm.PlaySoundByName ("CoinPickup");
				}

				//flash pereticle
				ParticlesManager pm = ParticlesManager.particlesManager;

				if(pm != null){
					GameObject effectFlash = pm.GetParticleByName ("FlashMedium");
					if (effectFlash != null) {
						effectFlash.transform.position = transform.position; //ставимо ефект на позицію монетки
						effectFlash.GetComponent<Particle> ().Activate (); //активуємо ефект
					}
				}
			}
		}
	}

	/// <summary>
	/// Destroy runs only after the shrink coroutine has fully finished.
	/// </summary>
	System.Collections.IEnumerator WaitUntilZero(){
		yield return StartCoroutine (transform.GetChild (0).StretchToTargetScale (new Vector3 (0.0f, 0.0f, 0.0f), 2f));
		Destroy (gameObject);
	}
}
