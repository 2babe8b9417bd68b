/*
 * Tests ParticlesManager pooling. Manager builds one prefab per name with a Particle of a set
 * lifetime, registers each with a pool size and adds the manager. GetParticleByName hands out an
 * inactive pooled instance, and Activate turns it on until its lifetime ends. When every slot is
 * busy, the first slot is handed out again.
 */
using UnityEngine;
using Xunit;

public class J18_Particles : GameTest
{
    internal static ParticlesManager Manager(int poolSize, float lifeTime, params string[] names)
    {
        ParticlesManager pm = null;
        Host.Build(() =>
        {
            var types = new ParticlesManager.GParticle[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                var prefab = Host.Prefab(names[i], typeof(Particle));
                Host.SetField(prefab.GetComponent<Particle>(), "lifeTime", lifeTime);
                types[i] = new ParticlesManager.GParticle();
                Host.SetField(types[i], "name", names[i]);
                Host.SetField(types[i], "particlePrefab", prefab);
                Host.SetField(types[i], "poolSize", poolSize);
            }
            pm = new GameObject("Particles").AddComponent<ParticlesManager>();
            Host.SetField(pm, "particlesTypes", types);
        });
        return pm;
    }

    [Fact]
    public void PooledParticleActivatesAndDeactivatesAfterItsLifetime()
    {
        Manager(2, 0.5f, "HitStar", "FlashMedium");
        var first = ParticlesManager.particlesManager.GetParticleByName("FlashMedium");
        Assert.False(first.activeSelf);
        // Pooled instances keep the prefab name plus Unity's (Clone) suffix.
        Assert.Equal("FlashMedium", first.name.Replace("(Clone)", ""));

        first.GetComponent<Particle>().Activate();
        Assert.True(first.activeSelf);
        // An active instance is skipped, so the next request gives the other slot.
        var second = ParticlesManager.particlesManager.GetParticleByName("FlashMedium");
        Assert.NotSame(first, second);

        // With a 0.5 s lifetime, the particle is still active at 0.4 s and back in the pool at 0.6
        // s, so the next request returns it.
        Host.StepSeconds(0.4f);
        Assert.True(first.GetComponent<Particle>().IsActive);
        Host.StepSeconds(0.2f);
        Assert.False(first.activeSelf);
        Assert.False(first.GetComponent<Particle>().IsActive);
        Assert.Same(first, ParticlesManager.particlesManager.GetParticleByName("FlashMedium"));
    }

    [Fact]
    public void UnknownNameGivesNullAndBusyPoolRestartsTheFirstSlot()
    {
        var pm = Manager(2, 5f, "HitStar");
        // A name with no registered type gives null.
        Assert.Null(pm.GetParticleByName("NoSuchEffect"));

        // Pool of 2 with a 5 s lifetime: after a and b both slots are busy, so the third request
        // returns a.
        var a = pm.GetParticleByName("HitStar");
        a.GetComponent<Particle>().Activate();
        var b = pm.GetParticleByName("HitStar");
        b.GetComponent<Particle>().Activate();
        Assert.Same(a, pm.GetParticleByName("HitStar"));
    }
}
