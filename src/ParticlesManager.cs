/*
 * Keeps named pools of pre-made particle objects: Awake fills every pool, OnEnable publishes this
 * instance in the static field, and GetParticleByName hands out an inactive object from the first
 * type whose name matches, or null for an unknown name.
 */
using UnityEngine;

public class ParticlesManager : MonoBehaviour {

	[System.Serializable]
	public class GParticle
	{
		[SerializeField]
		private string name;

		public string Name
		{
			get{return name;}
		}

		private GameObject[] particlesPool;

		[SerializeField]
		private GameObject particlePrefab;

		[SerializeField]
		private int poolSize;

		/// <summary>
		/// Every prefab must carry a Particle component; each copy is deactivated right away so it
		/// counts as free to GetFreeParticle.
		/// </summary>
		public void MakeAPool()
		{
			particlesPool = new GameObject[poolSize];

			for(int i = 0; i < poolSize; i++)
			{
				particlesPool[i] = Instantiate(particlePrefab);
				particlesPool[i].GetComponent<Particle>().Deactivate();
			}
		}

		public GameObject GetFreeParticle()
		{
			for(int i = 0; i < particlesPool.Length; i++)
			{
				if (particlesPool[i] != null && !particlesPool[i].GetComponent<Particle>().IsActive)
					return particlesPool[i];
			}

			// When every slot is busy, the first slot is returned anyway, so that effect gets
			// restarted; an empty pool gives null.
			return particlesPool.Length > 0 ? particlesPool[0] : null;
		}

	}

	public static ParticlesManager particlesManager;

	[SerializeField]
	private GParticle[] particlesTypes;

	public GParticle[] Particles
	{
		get{return particlesTypes;}
	}

	/// <summary>
	/// Names are compared exactly; if names repeat, only the first matching type is ever used.
	/// </summary>
	public GameObject GetParticleByName(string name)
	{
		for(int i = 0; i < particlesTypes.Length; i++)
		{
			if (particlesTypes[i].Name == name)
				return particlesTypes[i].GetFreeParticle();
		}

		return null;
	}

	void OnEnable()
	{
		particlesManager = this;
	}

	void Awake()
	{
		for(int i = 0; i < particlesTypes.Length; i++)
		{
			particlesTypes[i].MakeAPool();
		}
	}
}
