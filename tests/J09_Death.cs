/*
 * Tests the death flow on level 2 with one obstacle placed on the StartBlock at a chosen z. The
 * rider crashes, a ragdoll takes over the pose, the camera mode changes, and the run is saved to
 * prefs and the leaderboard. The end menu then opens after about two seconds with shots taken
 * during the run. Race fills the shared pc and pawn fields, so it must run before RideUntilDead.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

public class J09_Death : GameTest
{
    PlayerController pc;
    BikerPawn pawn;

    /// <summary>
    /// obstacleZ sets how long the run lasts, and with it the distance, the coins collected and how
    /// many shots are taken.
    /// </summary>
    void Race(float obstacleZ)
    {
        Scenes.Register();
        Host.LoadLevel(2);
        Host.Build(() => Scenes.Obstacle(GameObject.Find("StartBlock"), obstacleZ));
        pc = PlayerController.playerController;
        pawn = (BikerPawn)pc.GetPlayer;
        Host.Step();
    }

    void RideUntilDead()
    {
        // Steps up to 900 frames while the rider lives. The assert fails the test if the rider
        // survives them.
        for (int i = 0; i < 900 && pawn.IsAlive; i++) Host.Step();
        Assert.False(pawn.IsAlive);
    }

    static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    [Fact]
    public void HittingAnObstacleKillsTheRiderSavesTheRunAndOpensTheEndMenu()
    {
        Race(100f);
        SocialWorld.Authenticate();
        GamePrefs.SetPlayerMoney(1000);
        Host.StepSeconds(1f);
        var character = Host.GetField<Transform>(pawn, "character");
        // The first bone is bent 40° about z before the crash, so the ragdoll is checked against a
        // pose that differs from the default.
        character.GetChild(0).localRotation = Quaternion.Euler(0f, 0f, 40f);
        RideUntilDead();

        var bones = character.GetComponentsInChildren<Transform>(true);
        var ragdoll = Host.GetField<Ragdoll>(pawn, "characterRagdoll").GetComponentsInChildren<Transform>();
        Assert.True(ragdoll[0].gameObject.activeInHierarchy);
        Assert.False(character.gameObject.activeSelf);
        // Bones and ragdoll transforms are paired by index, so both hierarchies must list them in
        // the same order. Each pair must lie within 0.15 units.
        for (int i = 0; i < bones.Length; i++)
            Assert.True(Vector3.Distance(bones[i].position, ragdoll[i].position) < 0.15f, bones[i].name);
        Assert.Equal(CameraSettings.CameraMode.handheld, Host.GetField<CameraSettings>(pawn, "cameraSettings").m_cameraMode);
        Assert.Null(GameObject.Find("PauseButton"));

        int distance = pc.TraveledDistance, coins = pc.Coins;
        Assert.True(distance > 60 && coins > 0, distance + " " + coins);
        // Coins from this run are added to the 1000 set before it.
        Assert.Equal(1000 + coins, GamePrefs.GetPlayerMoney());
        Assert.Equal(distance, GamePrefs.GetScore());
        IScore[] scores = null;
        Social.LoadScores(SocialWorld.scoreLeaderboardID, s => scores = s);
        Assert.Contains(scores, s => s.value == distance);

        // At 1.9 s after death there is no menu and time runs at normal speed. By 2.1 s time is
        // stopped and the texts are filled, with distance padded to three digits, so 75 shows as
        // "075".
        Host.StepSeconds(1.9f);
        Assert.Null(GameObject.Find("EndMenu"));
        Assert.Equal(1f, Time.timeScale);
        Host.StepSeconds(0.2f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal((1000 + coins).ToString("#0000"), Text("EndCoins"));
        Assert.Equal(distance.ToString("#000"), Text("EndScore"));
        Assert.Equal(distance.ToString("#000"), Text("EndRecord"));
        Assert.NotNull(GameObject.Find("Shot1").GetComponent<RawImage>().texture);
        Assert.NotNull(GameObject.Find("Shot2").GetComponent<RawImage>().texture);
        Assert.True(GameObject.Find("Blur").GetComponent<RawImage>().enabled);
    }

    [Fact]
    public void AShortRunKeepsTheRecordFreezesTheDistanceAndRepeatsItsOnlyShot()
    {
        // A stored record of 5000 beats this short run, so it must be kept and shown unchanged.
        GamePrefs.SetScore(5000);
        Race(40f);
        RideUntilDead();
        int distance = pc.TraveledDistance;
        // Pausing right after death must not stop the menu from opening about two seconds later.
        // The distance stays frozen at its value at death.
        World.world.SetTimeScale(World.TimeScales.pause);
        Host.StepSeconds(1f);
        Assert.Null(GameObject.Find("EndMenu"));
        Host.StepSeconds(1.2f);
        Assert.Equal(distance, pc.TraveledDistance);
        Assert.Equal(5000, GamePrefs.GetScore());
        Assert.Equal("5000", Text("EndRecord"));
        // Only one shot is taken on this short run, so both images show the same texture.
        Assert.Same(GameObject.Find("Shot1").GetComponent<RawImage>().texture, GameObject.Find("Shot2").GetComponent<RawImage>().texture);
    }

    [Fact]
    public void EndMenuShowsTwoShotsTakenDuringALongRun()
    {
        Race(180f);
        RideUntilDead();
        Host.StepSeconds(2.2f);
        var shot1 = GameObject.Find("Shot1").GetComponent<RawImage>().texture;
        var shot2 = GameObject.Find("Shot2").GetComponent<RawImage>().texture;
        Assert.NotSame(shot1, shot2);
        // The second image is expected to be World's second automatic shot.
        Assert.Same(shot2, World.world.GameAutoScreenShots[1]);
    }
}
