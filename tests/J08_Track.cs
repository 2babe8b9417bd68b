/*
 * Tests track building. MapSpawner chains pooled blocks as a player body moves through them, and
 * random picks respect each type's randomSpawn flag and the previous type. OnBlockObjectsSpawner
 * places props at its spawn points. ActivateOnTriggerEnter and SpawnRandomFlyingObject react to
 * tagged bodies. The helpers build minimal blocks: a 10-unit trigger box and a VertexSnap with its
 * snap point at local z 0 and attach point at z 10, so each attached block starts where the one
 * before it ends. A J08BlockCount on each block counts instantiations by name, and Spawner clears
 * that count before each build.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>
/// Counts Awake calls per object name in a static dictionary. Instances made from a prefab carry
/// the "(Clone)" suffix, so pool growth shows under that name. The dictionary is shared by all
/// tests and is cleared only in Spawner.
/// </summary>
public class J08BlockCount : MonoBehaviour
{
    public static Dictionary<string, int> made = new Dictionary<string, int>();
    void Awake() { made[name] = made.TryGetValue(name, out int n) ? n + 1 : 1; }
}

public class J08_Track : GameTest
{
    /// <summary>
    /// Creates a child at local z. With worldPositionStays false, the local position is relative to
    /// the parent from the start.
    /// </summary>
    static Transform Point(GameObject parent, float z)
    {
        var t = new GameObject("P").transform;
        t.SetParent(parent.transform, false);
        t.localPosition = new Vector3(0, 0, z);
        return t;
    }

    static Block Block<T>(string name, bool prefab) where T : Block
    {
        var go = prefab ? Host.Prefab(name) : new GameObject(name);
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0, 0, 5);
        box.size = new Vector3(4, 4, 10);
        var snap = go.AddComponent<VertexSnap>();
        // vertInfo is read, changed and written back, which keeps the change even if the field
        // holds a struct.
        object info = Host.GetField(snap, "vertInfo");
        Host.SetField(info, "AttachPoint", Point(go, 10));
        Host.SetField(info, "SnapToPoint", Point(go, 0));
        Host.SetField(snap, "vertInfo", info);
        var block = go.AddComponent<T>();
        // Only a SafeBlock gets a SafeSpawnPoint, at local z 5, the middle of its 10-unit length.
        if (block is SafeBlock) Host.SetField(block, "SafeSpawnPoint", Point(go, 5));
        go.AddComponent<J08BlockCount>();
        return block;
    }

    /// <summary>
    /// Builds a BlockType from a prefab block with a pool size of 3 and the given randomSpawn flag.
    /// </summary>
    static MapSpawner.BlockType Type<T>(string name, bool random) where T : Block
    {
        var t = new MapSpawner.BlockType();
        Host.SetField(t, "name", name);
        Host.SetField(t, "block", Block<T>(name, true));
        Host.SetField(t, "blocksPoolSize", 3);
        Host.SetField(t, "randomSpawn", random);
        return t;
    }

    static MapSpawner Spawner(params MapSpawner.BlockType[] types)
    {
        J08BlockCount.made.Clear();
        MapSpawner ms = null;
        Host.Build(() =>
        {
            ms = new GameObject("Map").AddComponent<MapSpawner>();
            Host.SetField(ms, "blocksTypes", types);
            Host.SetField(ms, "startBlock", Block<Block>("Start", false));
        });
        Host.Step();
        return ms;
    }

    /// <summary>
    /// Reads the private lastBlocks array, in which index 0 is expected to be the newest attached
    /// block.
    /// </summary>
    static Block[] Last(MapSpawner ms) { return Host.GetField<Block[]>(ms, "lastBlocks"); }

    static GameObject Body(string tag, Vector3 at)
    {
        var body = new GameObject("Body") { tag = tag };
        body.transform.position = at;
        body.AddComponent<BoxCollider>();
        body.AddComponent<Rigidbody>().isKinematic = true;
        return body;
    }

    [Fact]
    public void PlayerEnteringBlocksChainsPooledBlocksEndToEnd()
    {
        var ms = Spawner(Type<Block>("Road", true), Type<SafeBlock>("SafeBlock", false));
        var player = Body("Player", Vector3.zero);
        // The body advances 0.5 units per frame from z 0 to 59.5, so each block's trigger sees it
        // enter.
        for (float z = 0; z < 60; z += 0.5f)
        {
            player.transform.position = new Vector3(0, 0, z);
            Host.Step();
        }
        var last = Last(ms);
        for (int i = 0; i < 4; i++)
        {
            Assert.True(last[i].IsActive && last[i].gameObject.activeSelf);
            // The newest block is at z 70 and each older one is 10 lower: 70, 60, 50, 40. The
            // fifth is inactive, back in the pool. Five Road instances were made in all.
            Assert.Equal(70f - 10 * i, last[i].transform.position.z, 3);
        }
        Assert.False(last[4].gameObject.activeSelf);
        Assert.Equal(5, J08BlockCount.made["Road(Clone)"]);
        Assert.Same(last[0], ms.PlayerBlock);
        // An unknown name is expected to attach nothing. The SafeBlock, though not random,
        // attaches by name after the block at z 70, so it starts at 80 and its spawn point is 80 +
        // 5 = 85.
        ms.GetAndAttachBlockByName("NoSuchBlock");
        ms.GetAndAttachBlockByName("SafeBlock");
        Assert.Equal(new Vector3(0, 0, 85), ms.PlayerBlock.GetComponent<SafeBlock>().SpawnPosition);
    }

    [Fact]
    public void FortyAttachesReusePoolOfThreePerType()
    {
        var ms = Spawner(Type<Block>("Road", true), Type<Block>("Hill", true));
        for (int i = 0; i < 40; i++) ms.GetAndAttachRandomBlock();
        // Forty attaches across two types are expected to create only 3 to 7 instances of each,
        // because pooled blocks are reused.
        Assert.InRange(J08BlockCount.made["Road(Clone)"], 3, 3 + 4);
        Assert.InRange(J08BlockCount.made["Hill(Clone)"], 3, 3 + 4);
    }

    [Fact]
    public void RandomPickNeverRepeatsTheLastTypeAndFallsBackToTypeZero()
    {
        // Only Jump is random, so after a Jump the pick must fall back to type 0, Plain. Names
        // must differ on each step; NotEqual reads prev before the assignment replaces it.
        var ms = Spawner(Type<Block>("Plain", false), Type<Block>("Jump", true));
        string prev = null;
        for (int i = 0; i < 10; i++)
        {
            ms.GetAndAttachRandomBlock();
            Assert.NotEqual(prev, prev = Last(ms)[0].name);
        }
        // With two random types available, the non-random type 0 is expected never to be picked in
        // 20 tries.
        ms = Spawner(Type<Block>("Plain", false), Type<Block>("Road", true), Type<Block>("Hill", true));
        for (int i = 0; i < 20; i++)
        {
            ms.GetAndAttachRandomBlock();
            Assert.NotEqual("Plain(Clone)", Last(ms)[0].name);
        }
    }

    [Fact]
    public void OnBlockSpawnerPutsBlocksUnderItselfAndTriggersAtSpawnPoints()
    {
        // A fixed seed makes the random placement repeatable. The first 20 children are the
        // points, so children beyond 20 are spawned crates, expected to number 4 to 16.
        Random.InitState(3);
        OnBlockObjectsSpawner sp = null;
        var points = new List<Transform>();
        Host.Build(() =>
        {
            var go = new GameObject("Block");
            for (int i = 0; i < 20; i++) points.Add(Point(go, i * 3));
            sp = go.AddComponent<OnBlockObjectsSpawner>();
            Host.SetField(sp, "SpawnPrefabs", new[] { Host.Prefab("Crate") });
            Host.SetField(sp, "spawnPoints", points);
            Host.SetField(sp, "FlyngObjectsTrigger", Host.Prefab("FlyTrigger"));
        });
        Host.Step();
        Assert.InRange(sp.transform.childCount - 20, 4, 16);
        for (int i = 20; i < sp.transform.childCount; i++)
            Assert.Contains(points, p => p.position == sp.transform.GetChild(i).position);
        var t = GameObject.Find("FlyTrigger(Clone)");
        // The fly trigger is left at the scene root but still sits on one of the spawn points.
        Assert.Null(t.transform.parent);
        Assert.Contains(points, p => p.position == t.transform.position);
    }

    /// <summary>
    /// Builds a trigger box carrying T, with its Objects list and useTag flag set.
    /// </summary>
    static T Trigger<T>(GameObject[] objects, bool useTag) where T : ActivateOnTriggerEnter
    {
        T a = null;
        Host.Build(() =>
        {
            var go = new GameObject("Trigger");
            go.AddComponent<BoxCollider>().isTrigger = true;
            a = go.AddComponent<T>();
            Host.SetField(a, "Objects", objects);
            Host.SetField(a, "useTag", useTag);
        });
        return a;
    }

    /// <summary>
    /// Drops a tagged body on the trigger at the origin and steps three frames so the entry
    /// registers. It then destroys the body and steps again, so a later Pass counts as a new entry.
    /// </summary>
    static void Pass(string tag)
    {
        var body = Body(tag, Vector3.zero);
        Host.Step(3);
        Object.Destroy(body);
        Host.Step(3);
    }

    /// <summary>
    /// Cases: with useTag on, Player fires and Enemy does not. With useTag off, even Enemy fires.
    /// </summary>
    [Theory]
    [InlineData("Player", true, true)]
    [InlineData("Enemy", true, false)]
    [InlineData("Enemy", false, true)]
    public void TriggerActivatesObjectsAndRaisesEventForItsTags(string tag, bool useTag, bool fires)
    {
        var target = new GameObject("Hidden");
        target.SetActive(false);
        int raised = 0;
        var a = Trigger<ActivateOnTriggerEnter>(new[] { target }, useTag);
        a.atTriggerEnterEvent = new UnityEvent();
        a.atTriggerEnterEvent.AddListener(() => raised++);
        Pass(tag);
        Assert.Equal(fires, target.activeSelf);
        Assert.Equal(fires ? 1 : 0, raised);
    }

    [Theory]
    [InlineData(true, 1)]
    [InlineData(false, 2)]
    public void FlyingObjectSpawnerHonoursOnlyOnce(bool onlyOnce, int expected)
    {
        var s = Trigger<SpawnRandomFlyingObject>(new[] { Host.Prefab("Bird") }, true);
        var at = new GameObject("At").transform;
        at.position = new Vector3(0, 5, 30);
        Host.SetField(s, "spawnPoint", at);
        Host.SetField(s, "OnlyOnce", onlyOnce);
        Pass("Player");
        Pass("Player");
        int n = 0;
        // Each bird found is renamed so the next Find skips it, and the new name records whether
        // it sat at the spawn point. Two passes give one bird with OnlyOnce and two without.
        for (GameObject b; (b = GameObject.Find("Bird(Clone)")) != null; n++) b.name = b.transform.position == at.position ? "ok" : "bad";
        Assert.Equal(expected, n);
        Assert.Null(GameObject.Find("bad"));
    }
}
