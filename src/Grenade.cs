/*
 * Ammo that, on each physics step while alive, checks for hits, counts its lifetime, bends its
 * heading downward and moves forward, held on the x = 0 plane. A hit places a pooled particle and
 * sends damage and a death message to every collider on the shoot layers inside the explosion
 * radius.
 */
using UnityEngine;

public class Grenade : Ammo {

	[SerializeField] protected float m_ExplosionRadius = 5f;

	/// <summary>
	/// This is left empty so all motion runs in FixedUpdate.
	/// </summary>
	protected override void Update () { }

	protected override void FixedUpdate () {
		if ( !IsAlive )
			return;

		CheckHit ();

		timer += Time.deltaTime;
		if ( !IsAnyTimeLeft () ) Deactivate ();

		Vector3 dest = transform.forward;
		// Each step nudges the forward vector's y toward -0.5, so the flight curves downward over
		// time.
		dest.y = Mathf.Lerp ( dest.y, -0.5f, Time.deltaTime );
		transform.forward = dest;

		transform.Translate ( Vector3.forward * Speed * Time.deltaTime, Space.Self );
		Vector3 pos = transform.position;
		// Zeroing x after the local-space move holds the grenade on the x = 0 plane.
		pos.x = 0;
		transform.position = pos;
	}

	public override void Activate () {
		base.Activate ();

		timer = 0f;
		GetComponent <MeshRenderer> ().enabled = true;
	}

	protected override void OnCollide ( RaycastHit hit ) {
		base.OnCollide ( hit );

		GameObject particle = ParticlesManager.particlesManager.GetParticleByName ("HitStar");
		if ( particle != null ) {
			particle.transform.position = transform.position;
			particle.GetComponent <Particle> ().Activate ();
		}

		Collider [] hits = Physics.OverlapSphere ( transform.position, m_ExplosionRadius, shootLayers );
		foreach ( Collider col in hits ) {
			col.SendMessage ( "GotShot", Damage, SendMessageOptions.DontRequireReceiver );
			col.SendMessage ( "Die", SendMessageOptions.DontRequireReceiver );
		}
	}

	public override void Deactivate () {
		// This only hides the mesh and clears the alive flag, and Activate later shows the mesh
		// and restarts the timer.
		isAlive = false;
		GetComponent <MeshRenderer> ().enabled = false;
	}
}
