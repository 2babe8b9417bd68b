/*
 * Tests coin pickup and coin-line layout. The first two tests race the loaded level through
 * J12_Enemies.Race and check what touching a coin does during play. The others build a bare
 * CoinsSpawner with the Spawner helper and call its placement and point-editing methods directly.
 * The pickup test steps frames until the player's coin count changes, then checks collider, sound,
 * flash, shrink and removal in the order they happen.
 */
using UnityEngine;
using Xunit;

public class J07_Coins : GameTest
{
    [Fact]
    public void RidingIntoACoinCountsItPlaysSoundFlashesShrinksAndDestroysIt()
    {
        var pc = J12_Enemies.Race(1);
        // The first child of the StartBlock's CoinsSpawner is a coin already on the track ahead,
        // so riding straight forward reaches it.
        var coin = GameObject.Find("StartBlock").GetComponentInChildren<CoinsSpawner>().transform.GetChild(0);
        Vector3 at = coin.position;
        Assert.Equal(0, pc.Coins);

        // Stepping stops on the first frame the count leaves zero, within 600 frames, so the
        // checks below see the state right at pickup.
        for (int i = 0; i < 600 && pc.Coins == 0; i++) Host.Step();
        Assert.Equal(1, pc.Coins);
        Assert.False(coin.GetComponent<Collider>().enabled);
        Assert.True(SoundsManager.soundsManager.GetSoundByName("CoinPickup").GetAudioSource.isPlaying);
        var flash = GameObject.Find("FlashMedium(Clone)");
        Assert.True(flash.GetComponent<Particle>().IsActive);
        // The flash is expected exactly where the coin stood before the ride, recorded in at.
        Assert.Equal(at, flash.transform.position);

        // At 0.3 s the coin still exists but its first child is below half scale. After 3 more
        // seconds it is destroyed, which Unity's overloaded == reports as null.
        Host.StepSeconds(0.3f);
        Assert.True(coin != null);
        Assert.True(coin.GetChild(0).localScale.x < 0.5f);
        Host.StepSeconds(3f);
        Assert.True(coin == null);
    }

    [Fact]
    public void OnlyALivingPlayerPicksACoin()
    {
        var pc = J12_Enemies.Race(1);
        var coin = (GameObject)Object.Instantiate(Scenes.CoinPrefab(), pc.GetPlayer.Location + new Vector3(0, 0, 30), Quaternion.identity);
        // A kinematic box tagged collideObject overlaps the coin. It must not collect it, so only
        // a player body counts.
        var box = new GameObject("Box") { tag = "collideObject" };
        box.transform.position = coin.transform.position;
        box.AddComponent<BoxCollider>();
        box.AddComponent<Rigidbody>().isKinematic = true;
        Host.Step(3);
        Assert.True(coin.GetComponent<Collider>().enabled);
        Assert.Equal(0, pc.Coins);

        // The dead player is then placed on the coin with its velocity cleared so it stays there.
        // A dead pawn must not collect the coin either.
        pc.GetPlayer.Die();
        pc.GetPlayer.Location = coin.transform.position;
        pc.GetPlayer.PawnRigidbody.velocity = Vector3.zero;
        Host.Step(3);
        Assert.True(coin.GetComponent<Collider>().enabled);
        Assert.Equal(0, pc.Coins);
    }

    /// <summary>
    /// Makes a spawner for count coins with one line point per z value, each at x 0 and y 1.
    /// </summary>
    static CoinsSpawner Spawner(int count, params float[] zs)
    {
        var sp = new GameObject("Spawner").AddComponent<CoinsSpawner>();
        sp.coinPrefab = Scenes.CoinPrefab();
        sp.coinsCount = count;
        sp.coinLinePoints = new Transform[zs.Length];
        for (int i = 0; i < zs.Length; i++)
        {
            sp.coinLinePoints[i] = new GameObject("P" + i).transform;
            sp.coinLinePoints[i].position = new Vector3(0, 1, zs[i]);
        }
        return sp;
    }

    [Fact]
    public void SpawnCoinsSpacesCoinsOnTheLineFromFirstToLastPointAndRespawnReplacesThem()
    {
        // Points at z 10, 50 and 30: the line runs from the first point to the last, not to the
        // farthest. Four coins are spaced (30 − 10) / 4 = 5 apart, giving 10, 15, 20 and 25.
        var sp = Spawner(4, 10f, 50f, 30f);
        sp.SpawnCoins();
        var first = sp.transform.GetChild(0).gameObject;
        // A second SpawnCoins call destroys the earlier coins before placing new ones, so the
        // child count stays at 4.
        sp.SpawnCoins();
        Assert.True(first == null);
        Assert.Equal(4, sp.transform.childCount);
        for (int i = 0; i < 4; i++)
            Assert.True(Vector3.Distance(new Vector3(0, 1, 10 + 5 * i), sp.transform.GetChild(i).position) < 1e-3f);

        sp.DeleteCoins();
        Assert.Equal(0, sp.transform.childCount);
    }

    [Fact]
    public void AddPointPutsTheNewPointOnTheLastOneAndDeletePointsDestroysThem()
    {
        var sp = Spawner(2, 10f, 40f);
        var p = new GameObject("New").transform;
        // AddPoint returns an array one longer with the given transform appended and moved onto
        // the last old point at z 40.
        var points = sp.AddPoint(sp.coinLinePoints, p);
        Assert.Equal(3, points.Length);
        Assert.Same(p, points[2]);
        Assert.Equal(new Vector3(0, 1, 40), p.position);

        var lone = new GameObject("Lone").transform;
        lone.position = new Vector3(5, 5, 5);
        // With an empty array there is no last point, and the added transform keeps its own
        // position.
        Assert.Equal(new Vector3(5, 5, 5), sp.AddPoint(new Transform[0], lone)[0].position);

        var old = sp.coinLinePoints[0].gameObject;
        // DeletePoints destroys the point objects and leaves coinLinePoints null.
        sp.DeletePoints();
        Assert.Null(sp.coinLinePoints);
        Assert.True(old == null);
    }
}
