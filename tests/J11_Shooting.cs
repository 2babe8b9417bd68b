/*
 * Tests weapons: the player's gun fired by a touch on the right side of the screen, reload timing
 * of Weapon and FractionGun, a Grenade's blast radius and lifetime, the TeslaGun beam and the
 * gesture that stops it, and gun upgrades from shot points. Box builds a 4×4×1 target on the
 * collide layer. Bullet builds a prefab named B, whose live shots gather under B_Pool, where
 * Flying lists them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class J11_Shooting : GameTest
{
    static GameObject Box(Vector3 at) { return Box<WoodenBox>(at); }

    static GameObject Box<T>(Vector3 at) where T : Component
    {
        var go = new GameObject("Target") { layer = Scenes.CollideLayer };
        go.transform.position = at;
        go.transform.localScale = new Vector3(4, 4, 1);
        go.AddComponent<BoxCollider>();
        go.AddComponent<Animator>();
        go.AddComponent<T>();
        return go;
    }


    [Fact]
    public void TouchingTheRightSideFiresAPooledBulletThatShootsTheTarget()
    {
        var pc = J12_Enemies.Race(10);
        var muzzle = GameObject.Find("Gun(Clone)").transform.GetChild(0);
        // The target sits 12 units along the muzzle's forward direction, with x forced to 0.
        var box = Box(new Vector3(0, muzzle.position.y, muzzle.position.z) + 12 * muzzle.forward);
        Host.SetMousePosition(Screen.width * 0.9f, Screen.height * 0.5f);
        Host.PressMouse();
        for (int i = 0; i < 30 && box != null; i++) Host.Step();
        Assert.True(box == null);
        // After the shot, the Bullet_Pool is expected to hold 30 children.
        Assert.Equal(30, GameObject.Find("Bullet_Pool").transform.childCount);
    }

    static GameObject Bullet<T>(float life) where T : Ammo
    {
        var b = Host.Prefab("B", typeof(T), typeof(MeshRenderer));
        // shootLayers holds only the collide layer, the layer that Box targets use.
        Host.SetField(b.GetComponent<T>(), "shootLayers", (LayerMask)(1 << Scenes.CollideLayer));
        Host.SetField(b.GetComponent<T>(), "LifeTime", life);
        return b;
    }

    static T Gun<T>(GameObject bullet, Vector3 at) where T : Weapon
    {
        T w = null;
        Host.Build(() =>
        {
            var go = new GameObject("W");
            go.transform.position = at;
            var m = new GameObject("Muzzle").transform;
            m.SetParent(go.transform, false);
            w = go.AddComponent<T>();
            Host.SetField(w, "BulletsType", bullet);
            Host.SetField(w, "MuzzlePoint", m);
        });
        Host.Step();
        return w;
    }

    static Transform[] Flying()
    {
        // GetComponentsInChildren returns the pool's own transform too, so it is filtered out by
        // name. It also skips inactive objects, so only live bullets are counted.
        return GameObject.Find("B_Pool").GetComponentsInChildren<Transform>().Where(t => t.name != "B_Pool").ToArray();
    }

    [Fact]
    public void ReloadBlocksRefireUntilItEnds()
    {
        var w = Gun<Weapon>(Bullet<Ammo>(1f), Vector3.zero);
        // Six fire calls one frame apart leave one bullet, because reloading blocks the rest. A
        // fire during reload is dropped, not queued: 0.1 s later there is still one. About 0.15 s
        // after that fire, reload has ended and the next fire adds a second bullet.
        for (int i = 0; i < 6; i++) { w.Fire(); Host.Step(); }
        Assert.Single(Flying());
        Assert.False(w.isReloaded);
        w.Fire();
        Host.StepSeconds(0.1f);
        Assert.Single(Flying());
        Host.StepSeconds(0.05f);
        w.Fire();
        Host.StepSeconds(0.1f);
        Assert.Equal(2, Flying().Length);
    }

    [Fact]
    public void FractionGunFiresSixBulletsSpreadEvenlyThenReloadsHalfASecond()
    {
        var w = Gun<FractionGun>(Bullet<FractionBullet>(1f), Vector3.zero);
        w.Fire();
        Host.Step(2);
        // Each bullet's spread is measured as forward.y / forward.z, then sorted.
        var ys = Flying().Select(t => t.forward.y / t.forward.z).OrderBy(y => y).ToArray();
        Assert.Equal(6, ys.Length);
        // The six slopes are −0.3, −0.18, −0.06, 0.06, 0.18 and 0.3, evenly 0.12 apart. A second
        // fire within 0.3 s adds none.
        for (int i = 0; i < 6; i++) Assert.Equal(-0.3f + 0.12f * i, ys[i], 2);
        w.Fire();
        Host.StepSeconds(0.3f);
        Assert.Equal(6, Flying().Length);
    }

    [Fact]
    public void GrenadeBlastKillsEverythingWithinItsRadius()
    {
        // A particle manager with a HitStar entry is created so the blast can show its effect.
        J18_Particles.Manager(5, 1f, "HitStar");
        var w = Gun<Weapon>(Bullet<Grenade>(5f), new Vector3(0, 1, 0));
        // The hit target is straight ahead. near is 3 units above it, inside the blast, and far is
        // 8 units above, outside it. The dragon in the blast is only disabled, not destroyed.
        var hit = Box(new Vector3(0, 1, 20));
        var near = Box<RobotDragon>(new Vector3(0, 4, 21));
        var far = Box(new Vector3(0, 9, 20));
        w.Fire();
        Host.StepSeconds(0.5f);
        Assert.True(hit == null);
        Assert.False(near.GetComponent<Collider>().enabled);
        Assert.True(far != null);
        Assert.NotNull(GameObject.Find("HitStar(Clone)"));
    }

    [Fact]
    public void GrenadeThatHitsNothingExpiresAfterItsLifetime()
    {
        // With a 0.3 s lifetime the grenade is alive at 0.2 s and dead by 0.5 s.
        var w = Gun<Weapon>(Bullet<Grenade>(0.3f), Vector3.zero);
        w.Fire();
        Host.StepSeconds(0.2f);
        var grenade = GameObject.Find("B_Pool").GetComponentInChildren<Grenade>();
        Assert.True(grenade.IsAlive);
        Host.StepSeconds(0.3f);
        Assert.False(grenade.IsAlive);
    }

    [Fact]
    public void TeslaBeamShootsWhatItHitsUntilAGestureStopsIt()
    {
        var pc = J12_Enemies.Race(10);
        float z = pc.GetPlayer.Location.z;
        TeslaGun tesla = null;
        Host.Build(() =>
        {
            var go = new GameObject("Tesla");
            go.transform.position = new Vector3(0, 6, z + 20);
            tesla = go.AddComponent<TeslaGun>();
            // sphereCastInfo is read, changed and written back, like vertInfo in the track tests.
            object info = Host.GetField(tesla, "sphereCastInfo");
            Host.SetField(info, "minRadius", 0.1f);
            Host.SetField(info, "maxRadius", 1f);
            Host.SetField(info, "distance", 30f);
            Host.SetField(info, "maxIterCount", 4);
            Host.SetField(info, "mask", (LayerMask)(1 << Scenes.CollideLayer));
            Host.SetField(tesla, "sphereCastInfo", info);
            Host.SetField(tesla, "thunderSockets", new[] { new GameObject("Socket", typeof(LineRenderer)).transform });
            Host.SetField(tesla, "MuzzlePoint", go.transform);
        });
        // The target is 15 units ahead of the gun, inside the 30-unit cast distance, and on the
        // masked layer.
        var box = Box(new Vector3(0, 6, z + 35));
        Vector3 at = box.transform.position;
        tesla.Fire();
        Host.Step(2);
        Assert.True(box == null);
        Assert.True(GameObject.Find("Socket").GetComponent<LineRenderer>().enabled);

        // Pressing and then dragging 60 pixels upward is the gesture that stops the beam. A new
        // target at the same spot must then survive.
        Host.SetMousePosition(300, 300);
        Host.PressMouse();
        Host.Step(5);
        Host.SetMousePosition(300, 360);
        Host.Step();
        var second = Box(at);
        Host.Step(3);
        Assert.True(second != null);
    }

    [Fact]
    public void ShotTargetsUpgradeTheGunOnceThePointsReachTheThreshold()
    {
        var pc = J12_Enemies.Race(10);
        var ctrl = (GunControllerClass.GunCtrl)Host.GetField(pc.GetPlayer, "PlayerGun");
        int changes = 0, hits = 0;
        ctrl.onGunChange += () => changes++;
        var old = ctrl.GetGun();
        // ShotTarget(null) is called until onGunChange fires, at most 30 times. The upgrade is
        // expected after 9 to 25 calls.
        while (changes == 0 && hits < 30) { pc.GetPlayer.ShotTarget(null); hits++; }
        Assert.InRange(hits, 9, 25);
        Host.Step();
        // One frame later the old gun is destroyed and the new one sits at the holder's local
        // origin. 200 more shots must cause no second change.
        Assert.True(old == null);
        Assert.Equal(Vector3.zero, ctrl.GetGun().transform.localPosition);
        Assert.True(GameObject.Find("WeaponUpgrade(Clone)").GetComponent<Particle>().IsActive);
        for (int i = 0; i < 200; i++) pc.GetPlayer.ShotTarget(null);
        Assert.Equal(1, changes);
    }
}
