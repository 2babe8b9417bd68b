/*
 * Checks the spacing of interstitial ads on player death: an ad shows only once 120 seconds have
 * passed since game start and since the last ad. The constructor loads a level whose player
 * controller uses one kinematic pawn for every pawn slot, adds the death interstitial object, and
 * fixes each frame at half a second. AdsAfterDeathAt moves the clock to an absolute time, kills
 * the player and counts ad lines in one shared buffer, so its result is a running total.
 */
using System.IO;
using System.Text.RegularExpressions;
using Soomla.Store;
using Soomla.Store.InAppStore;
using UnityEngine;
using Xunit;

public class J24_Ads : GameTest
{
    readonly StringWriter output = new StringWriter();

    public J24_Ads()
    {
        SoomlaStore.Initialize(new StoreAssets());
        var pawn = Host.Prefab("Pawn", typeof(Rigidbody), typeof(PlayerPawn));
        pawn.GetComponent<Rigidbody>().isKinematic = true;
        Host.RegisterScene(1, "J24_Level1", () =>
        {
            var pc = new GameObject("Player").AddComponent<PlayerController>();
            Host.SetField(pc, "defaultPawns", new[] { pawn });
            Host.SetField(pc, "transformerPawn", pawn);
            Host.SetField(pc, "dragonPawn", pawn);
        });
        Host.Build(() => new GameObject("Interisital").AddComponent<DeathInteritial>());
        Application.LoadLevel(1);
        Host.Step(2);
        Host.FrameTime = 0.5f;
    }

    int AdsAfterDeathAt(float seconds)
    {
        // The argument is an absolute time; stepping by its difference from Time.time reaches it.
        Host.StepSeconds(seconds - Time.time);
        var old = System.Console.Out;
        System.Console.SetOut(output);
        try { PlayerController.playerController.Die(); }
        finally { System.Console.SetOut(old); }
        return Regex.Matches(output.ToString(), "Interstitial ad .* shows").Count;
    }

    [Fact]
    public void ADeathShowsOneInterstitialAndAnotherWithin120sShowsNone()
    {
        Assert.Equal(1, AdsAfterDeathAt(130));
        Assert.Equal(1, AdsAfterDeathAt(140));
    }

    [Fact]
    public void ALoadedAdWaitsUntil120sAfterTheLastOneAndTheGameStart()
    {
        Assert.Equal(0, AdsAfterDeathAt(60));
        Assert.Equal(1, AdsAfterDeathAt(130));
        Assert.Equal(1, AdsAfterDeathAt(140));
        // The last ad was at 130, so 249 is still inside its 120-second window and 251 is past it.
        Assert.Equal(1, AdsAfterDeathAt(249));
        Assert.Equal(2, AdsAfterDeathAt(251));
    }

    [Fact]
    public void TheSpacingHoldsAcrossAReloadedRunWhoseDeathsAreHeard()
    {
        Assert.Equal(1, AdsAfterDeathAt(130));
        Application.LoadLevel(1);
        Host.Step();
        Assert.Equal(1, AdsAfterDeathAt(140));
        Assert.Equal(2, AdsAfterDeathAt(251));
    }
}
