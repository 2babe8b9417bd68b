/*
 * Tests enemy behaviour on level 2 after one frame of racing. Random is seeded with 1 and the pawn
 * index pref is set, so runs repeat. Race is also shared by other test classes. Spawn places an
 * enemy z units ahead of the player on the collide layer, with a box collider, an Animator and the
 * given component, then sets private fields from name and value pairs. Stars counts active HitStar
 * particles in the ParticlesManager pools, and most tests expect exactly one after an enemy dies.
 */
using UnityEngine;
using Xunit;

public class J12_Enemies : GameTest
{
    readonly PlayerController pc;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from a fresh race.
    /// </summary>
    public J12_Enemies() { pc = Race(1); }

    internal static PlayerController Race(int frames, int pawn = 0)
    {
        Random.InitState(1);
        PlayerPrefs.SetInt("DefaultPawnIndex", pawn);
        Scenes.Register();
        Host.LoadLevel(2);
        Host.Step(frames);
        return PlayerController.playerController;
    }

    static int Stars()
    {
        int n = 0;
        foreach (var p in ParticlesManager.particlesManager.Particles)
            if (p.Name == "HitStar")
                foreach (var g in Host.GetField<GameObject[]>(p, "particlesPool")) if (g.activeSelf) n++;
        return n;
    }

    GameObject Spawn(System.Type type, float z, float y = 1f, params object[] fields)
    {
        GameObject go = null;
        Host.Build(() =>
        {
            go = new GameObject(type.Name) { tag = "collideObject", layer = Scenes.CollideLayer };
            go.transform.position = new Vector3(0, y, pc.GetPlayer.Location.z + z);
            go.AddComponent<BoxCollider>();
            go.AddComponent<Animator>();
            // MovingCollidingObject gets a rigidbody without gravity so it keeps its height. Ball
            // gets an extra sphere collider.
            if (type == typeof(MovingCollidingObject)) go.AddComponent<Rigidbody>().useGravity = false;
            if (type == typeof(Ball)) go.AddComponent<SphereCollider>();
            var e = go.AddComponent(type);
            // fields must come in pairs, a field name at an even index followed by its value.
            for (int i = 0; i < fields.Length; i += 2) Host.SetField(e, (string)fields[i], fields[i + 1]);
        });
        return go;
    }

    [Theory]
    [InlineData(typeof(Dog))]
    [InlineData(typeof(Bird))]
    [InlineData(typeof(Ball))]
    [InlineData(typeof(Boomerang))]
    [InlineData(typeof(Freesby))]
    [InlineData(typeof(Rocket))]
    [InlineData(typeof(Ufo))]
    [InlineData(typeof(WoodenBox))]
    [InlineData(typeof(MovingCollidingObject))]
    public void ShotEnemyIsGoneNextFrameWithOneHitStar(System.Type type)
    {
        var go = Spawn(type, 60);
        Host.Step(2);
        // RequireReceiver makes the send fail loudly if no component handles GotShot.
        go.SendMessage("GotShot", 1, SendMessageOptions.RequireReceiver);
        Host.Step();
        Assert.True(go == null);
        Host.Step(3);
        Assert.Equal(1, Stars());
    }

    // The screen point over a world point: the inverse of the main camera's ScreenPointToRay.
    static Vector3 OnScreen(Vector3 p)
    {
        var cam = Camera.main;
        // The point is moved into camera space. Dividing x and y by depth and by tan of half the
        // vertical field of view maps the view to −1..1, with x also divided by aspect. That range
        // is then scaled to pixels. A point straight ahead gives the screen centre. Points behind
        // the camera (l.z ≤ 0) give no usable result.
        var l = Quaternion.Inverse(cam.transform.rotation) * (p - cam.transform.position);
        float t = (float)System.Math.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
        return new Vector3((l.x / l.z / t / cam.aspect + 1f) * Screen.width / 2f, (l.y / l.z / t + 1f) * Screen.height / 2f);
    }

    [Theory]
    [InlineData(typeof(Bird))]
    [InlineData(typeof(Rocket))]
    public void HoldingATapOnAFlyingEnemyWithATriggerColliderShootsIt(System.Type type)
    {
        var go = Spawn(type, 25, 3f);
        go.GetComponent<Collider>().isTrigger = true;
        Host.Step();
        Vector3 at = go.transform.position;
        Host.PressMouse();
        // The press is held while the pointer follows the moving enemy each frame, for up to 60
        // frames. at keeps its last position, where the star is expected.
        for (int i = 0; i < 60 && go != null; i++)
        {
            at = go.transform.position;
            Host.SetMousePosition(OnScreen(at));
            Host.Step();
        }
        Assert.True(go == null);
        Host.Step(3);
        Assert.Equal(1, Stars());
        Assert.Equal(at, GameObject.Find("HitStar(Clone)").transform.position);
    }

    [Theory]
    [InlineData(typeof(Bird), 10f)]
    [InlineData(typeof(Freesby), 5f)]
    [InlineData(typeof(Boomerang), 6f)]
    [InlineData(typeof(Rocket), 5f)]
    [InlineData(typeof(MovingCollidingObject), 10f)]
    public void EnemyIsGoneWithOneHitStarWhenItsLifetimeRunsOut(System.Type type, float life)
    {
        // Spawned 300 units ahead and 30 up, so nothing is hit. The enemy must still exist 0.2 s
        // before its lifetime ends and be gone 0.2 s after.
        var go = Spawn(type, 300, 30f);
        Host.StepSeconds(life - 0.2f);
        Assert.True(go != null);
        Host.StepSeconds(0.4f);
        Assert.True(go == null);
        Assert.Equal(1, Stars());
    }

    [Fact]
    public void RobotDragonKeepsTwoUnitsAboveTheRoad()
    {
        var d = Spawn(typeof(RobotDragon), 60);
        Host.Step();
        // Pushed down to 0.5, the dragon is expected back at a height of 2 one frame later.
        d.transform.position = new Vector3(0, 0.5f, d.transform.position.z);
        Host.Step();
        Assert.Equal(2f, d.transform.position.y, 1);
    }

    [Fact]
    public void DogWalksBackAndTurnsAtAnObstacle()
    {
        var wall = Spawn(typeof(CollidingObject), 80);
        wall.transform.localScale = new Vector3(8, 4, 1);
        // The dog starts at 90 with the wall at 80 between it and the player. Setting the dog's
        // layer to 0 keeps its own collider out of its ray layers. It first settles onto the road,
        // then turns at the wall and must be moving toward +z.
        var dog = Spawn(typeof(Dog), 90, 3f, "speed", 5f, "RayCheckLayers", (LayerMask)(1 << Scenes.CollideLayer | 1 << Scenes.RoadLayer));
        dog.layer = 0;
        Host.StepSeconds(0.5f);
        Assert.Equal(0f, dog.transform.position.y, 3);
        Host.StepSeconds(3f);
        float turned = dog.transform.position.z;
        Assert.True(turned > wall.transform.position.z + 2f);
        Host.StepSeconds(0.5f);
        Assert.True(dog.transform.position.z > turned);
    }

    [Fact]
    public void RocketHittingThePlayerDamagesTwoAndIsGone()
    {
        // The rocket is 40 ahead at speed 20, turned to face the player, untagged and a trigger.
        // It reaches the player within 2 s, vanishes and leaves the player dead.
        var r = Spawn(typeof(Rocket), 40, 1f, "speed", 20f);
        r.tag = "Untagged";
        r.GetComponent<Collider>().isTrigger = true;
        r.transform.forward = Vector3.back;
        Host.StepSeconds(2f);
        Assert.True(r == null);
        Assert.False(pc.GetPlayer.IsAlive);
    }

    [Fact]
    public void RocketRobotFiresThreeRocketsThenLeavesAndIsRemoved()
    {
        var rocket = Host.Prefab("Rocket", typeof(Rocket));
        var robot = Spawn(typeof(RocketRobot), 20, 1f, "Rocket", rocket, "robotGun", new GameObject("Gun").transform, "muzzle", new GameObject("M").transform);
        int fired = 0;
        for (int i = 0; i < 60 * 30 && robot != null; i++)
        {
            Host.Step();
            // Each rocket found is renamed so it is counted once, in the frame it appears. Up to
            // 1800 frames are allowed for the robot to leave.
            for (var g = GameObject.Find("Rocket(Clone)"); g != null; g = GameObject.Find("Rocket(Clone)")) { fired++; g.name = "seen"; }
        }
        Assert.Equal(3, fired);
        Assert.True(robot == null);
    }

    [Fact]
    public void RobotDragonIgnoresShotsAndDiesOnHitWithoutBeingRemoved()
    {
        var d = Spawn(typeof(RobotDragon), 200, 1f, "speed", 5f);
        Host.Step();
        // The shot is ignored and the collider stays on. Hit then disables the collider and sets
        // Die, but keeps the object.
        d.SendMessage("GotShot", 1, SendMessageOptions.RequireReceiver);
        Assert.True(d.GetComponent<Collider>().enabled);
        d.GetComponent<RobotDragon>().Hit();
        Host.Step();
        Assert.True(d != null && !d.GetComponent<Collider>().enabled);
        Assert.True(d.GetComponent<Animator>().GetBool("Die"));
    }

    [Fact]
    public void TransfomerHitExplodesAndPlaysTheSound()
    {
        var mesh = new GameObject("Mesh");
        var boom = new GameObject("Boom").AddComponent<Animation>();
        var t = Spawn(typeof(Transfomer), 200, 1f, "mainMesh", mesh, "explosionAnim", boom);
        Host.Step();
        t.GetComponent<Transfomer>().Hit();
        Assert.True(!mesh.activeSelf && boom.gameObject.activeSelf);
        Assert.False(t.GetComponent<Collider>().enabled);
        Assert.Equal(1, Stars());
        Assert.True(SoundsManager.soundsManager.GetSoundByName("Small_Explosion").GetAudioSource.isPlaying);
    }

    [Theory]
    [InlineData(typeof(WoodenBox), false)]
    [InlineData(typeof(CollidingObject), false)]
    [InlineData(typeof(Dog), false)]
    [InlineData(typeof(Ball), true)]
    public void LandingOnTheRoadKillsOnlyThoseWhoseHitDies(System.Type type, bool dies)
    {
        // Spawning the Rigidbody type gives a falling body 3 units up. The tested component is
        // added after the small sphere collider, and only Ball is expected to be destroyed by
        // landing.
        var go = Spawn(typeof(Rigidbody), 200, 3f);
        go.AddComponent<SphereCollider>().radius = 0.1f;
        go.AddComponent(type);
        Host.StepSeconds(1.5f);
        Assert.Equal(dies, go == null);
    }

    [Theory]
    [InlineData("Player", true)]
    [InlineData("Untagged", false)]
    public void MovingObjectKeepsItsSpeedAndDiesOnlyOnPlayerContact(string tag, bool dies)
    {
        // The object moves at −7 toward a box 10 units behind it, carrying the given tag. Its
        // speed must hold, and only a Player-tagged box removes it.
        var m = Spawn(typeof(MovingCollidingObject), 200, 1f, "speed", -7f);
        var wall = Spawn(typeof(BoxCollider), 190);
        wall.tag = tag;
        Host.Step(2);
        Assert.Equal(-7f, m.GetComponent<Rigidbody>().velocity.z, 3);
        Host.StepSeconds(2f);
        Assert.Equal(dies, m == null);
    }

    [Fact]
    public void SmallTruckWaitsAheadDropsCratesThenDrivesOffAndIsRemoved()
    {
        var point = new GameObject("Drop").transform;
        var t = Spawn(typeof(SmallTruck), -10, 1f, "centerOfMass", point, "spawnPoint", point, "wheels", new WheelInfo[0],
            "dropObjects", new[] { Host.Prefab("Crate", typeof(BoxCollider)) }, "lifeTime", 8f);
        Host.SetField(t.GetComponent<SmallTruck>(), "mainCollider", t.GetComponent<BoxCollider>());
        Host.Step();
        // Spawned 10 behind the player, the truck is expected one frame later 43 units ahead. It
        // opens and drops a crate by 7 s, closes 1.5 s later and is removed within 10 more
        // seconds.
        Assert.Equal(43f, t.transform.position.z - pc.GetPlayer.Location.z, 0);
        Host.StepSeconds(7f);
        Assert.True(t.GetComponent<Animator>().GetBool("Open"));
        Assert.NotNull(GameObject.Find("Crate(Clone)"));
        Host.StepSeconds(1.5f);
        Assert.True(t.GetComponent<Animator>().GetBool("Close"));
        Host.StepSeconds(10f);
        Assert.True(t == null);
    }
}
