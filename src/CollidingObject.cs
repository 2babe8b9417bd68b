/*
 * Serves as a base for objects that react to physics contact. Any collision calls the overridable
 * Hit, and Die places a "HitStar" particle at the object's position before destroying it.
 */
using UnityEngine;

public class CollidingObject : MonoBehaviour
{
    protected virtual void OnCollisionEnter(Collision col)
    {
        Hit();
    }

    public virtual void Hit()
    {
    }

	public virtual void Die()
	{
        SpawnDieParticle();
		Destroy(gameObject);
	}

    public virtual void SpawnDieParticle()
    {
        GameObject part = ParticlesManager.particlesManager.GetParticleByName("HitStar");
        part.transform.position = this.transform.position;
        part.GetComponent<Particle>().Activate();
    }
}
