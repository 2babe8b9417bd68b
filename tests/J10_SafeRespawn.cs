/*
 * Tests that dying while the bike is Shifting puts the rider back on a SafeBlock instead of ending
 * the run. The loop steps until the pawn jumps 5 or more units forward in one frame. It keeps the
 * distance text and z from the frame before the jump, so the checks compare the state just before
 * and just after the respawn.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J10_SafeRespawn : GameTest
{
    [Fact]
    public void DyingWhileShiftingRespawnsOnASafeBlockWithDistanceAndCameraKept()
    {
        Scenes.Register();
        Host.LoadLevel(2);
        Host.Build(() => Scenes.Obstacle(GameObject.Find("StartBlock"), 100f));
        var pc = PlayerController.playerController;
        var pawn = (BikerPawn)pc.GetPlayer;
        var text = GameObject.Find("DistanceText").GetComponent<Text>();
        Host.StepSeconds(1f);
        pc.Shift();
        Assert.Equal(BasicBicycle.BikeStates.Shifting, pawn.GetBike.BikeState);

        string shown = null;
        float z = pawn.Location.z;
        for (int i = 0; i < 600 && pawn.Location.z - z < 5f; i++)
        {
            shown = text.text;
            z = pawn.Location.z;
            Host.Step();
        }
        var safe = GameObject.Find("SafeBlock(Clone)").GetComponent<SafeBlock>();
        Assert.True(pawn.IsAlive);
        Assert.Equal(safe.SpawnPosition.z, pawn.Location.z, 1);
        // The distance text may grow by at most 1 across the respawn, so the distance is kept.
        Assert.InRange(int.Parse(text.text) - int.Parse(shown), 0, 1);
        // The camera is expected to follow the pawn's new z, within rounding to whole units. Just
        // after respawn the fade panel is more than half opaque.
        Assert.Equal(pawn.Location.z, CameraFollow.playerCamera.transform.position.z, 0);
        Assert.NotEqual(BasicBicycle.BikeStates.Shifting, pawn.GetBike.BikeState);
        Assert.True(GameObject.Find("UIFadePanel").GetComponent<Image>().color.a > 0.5f);

        // After 2.5 s the fade has cleared, the rider still lives and the distance has grown by 1
        // to 45 since the jump.
        Host.StepSeconds(2.5f);
        Assert.Equal(0f, GameObject.Find("UIFadePanel").GetComponent<Image>().color.a, 2);
        Assert.True(pawn.IsAlive);
        Assert.InRange(pc.TraveledDistance - int.Parse(shown), 1, 45);
    }
}
