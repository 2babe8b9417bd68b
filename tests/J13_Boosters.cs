/*
 * Exercises the booster flow on a loaded race level. The constructor seeds the random generator,
 * loads level 2 with two shields, one dragon and one transformer in store, and steps five frames
 * so the HUD and PlayerController.playerController exist. Each test then fires boosters through
 * the HUD button or through TryUseBooster by index; the asserts pair 0 with the shield, 1 with the
 * dragon and 2 with the transformer. It then checks the active pawn type, CanDie, the remaining
 * amounts and the balances written back when the level reloads.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Assets = Soomla.Store.InAppStore.StoreAssets;

public class J13_Boosters : GameTest
{
    PlayerController pc;

    public J13_Boosters()
    {
        // Clears World.onLevelExit before the level loads, so no handler set earlier runs when
        // these tests leave or reload the level.
        World.onLevelExit = null;
        // A fixed seed makes random rolls repeat from run to run, such as the rewards from bird
        // shots in the last test.
        Random.InitState(4);
        Scenes.Register();
        Host.LoadLevel(2);
        Assets.SHIELD.ResetBalance(2);
        Assets.DRAGON.ResetBalance(1);
        Assets.TRANSFORMER.ResetBalance(1);
        Host.Step(5);
        pc = PlayerController.playerController;
    }

    /// <summary>
    /// GameObject.Find returns null for a missing or inactive object, so a wrong name makes this
    /// throw rather than return empty text.
    /// </summary>
    static string Hud(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    [Fact]
    public void ShieldButtonUsesAStoredShieldAndTheRestIsSavedOnLevelExit()
    {
        Assert.Equal("2", Hud("ShieldsAmount"));
        Assert.Equal("1", Hud("DragonsAmount"));
        Host.Click("ShieldButton");
        Assert.True(pc.GetPlayer.Boosters[0].IsActive);
        Assert.False(pc.GetPlayer.CanDie);
        Assert.Equal("1", Hud("ShieldsAmount"));
        // Reloading the level writes the unused amounts back: one shield used out of two leaves a
        // balance of 1, and the untouched dragon stays at 1.
        World.world.LoadLevel(2);
        Assert.Equal(1, Assets.SHIELD.GetBalance());
        Assert.Equal(1, Assets.DRAGON.GetBalance());
    }

    [Fact]
    public void ShieldIsNotUsedTwiceAndBoostersAreOffWhenTheWorldSaysSo()
    {
        pc.TryUseBooster(0);
        // The second call finds the shield still active and spends nothing, so 2 - 1 = 1 remain.
        pc.TryUseBooster(0);
        Assert.Equal(1, pc.PlayerBoosters.ShieldAmount);
        // With useBoosters off, the dragon request is ignored: its amount stays 1 and the pawn
        // stays a BikerPawn.
        Host.SetField(World.world, "useBoosters", false);
        pc.TryUseBooster(1);
        Assert.Equal(1, pc.PlayerBoosters.DragonsAmount);
        Assert.IsType<BikerPawn>(pc.GetPlayer);
    }

    [Fact]
    public void DragonAndTransformerSwitchPawnsGatedByTheirAmountsAndTheCooldown()
    {
        pc.TryUseBooster(1);
        Assert.IsType<DragonPawn>(pc.GetPlayer);
        Assert.Equal(0, pc.PlayerBoosters.DragonsAmount);
        // While the dragon pawn is active, a shield request is refused and the stored 2 are kept.
        pc.TryUseBooster(0);
        Assert.Equal(2, pc.PlayerBoosters.ShieldAmount);

        pc.HardSwitchPawn(0);
        // Right after a hard switch back to the biker, a cooldown blocks the transformer; after
        // 1.1 s it goes through.
        pc.TryUseBooster(2);
        Assert.IsType<BikerPawn>(pc.GetPlayer);
        Host.StepSeconds(1.1f);
        pc.TryUseBooster(2);
        Assert.IsType<TransformerBooster>(pc.GetPlayer);
        Assert.Equal(0, pc.PlayerBoosters.TransformersAmount);

        pc.HardSwitchPawn(0);
        Host.StepSeconds(1.1f);
        // The dragon amount is already 0, so no switch happens even after the cooldown.
        pc.TryUseBooster(1);
        Assert.IsType<BikerPawn>(pc.GetPlayer);
    }

    [Fact]
    public void ShieldKillsThreeObstaclesThenEnds()
    {
        pc.TryUseBooster(0);
        var shield = pc.GetPlayer.Boosters[0];
        // Ten frames let the shield come up before boxes are fed to its trigger.
        Host.Step(10);
        for (int i = 0; i < 3; i++)
        {
            Assert.True(shield.IsActive);
            var box = new GameObject("Box") { tag = "collideObject" };
            box.AddComponent<BoxCollider>();
            box.AddComponent<CollidingObject>();
            // The trigger message is sent directly, so the test does not depend on physics placing
            // the box; RequireReceiver makes the call fail if nothing handles OnTriggerEnter.
            shield.SendMessage("OnTriggerEnter", box.GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
            Host.Step();
            // Unity's overloaded == reports a destroyed object as null, so this checks that the
            // box was destroyed within one frame.
            Assert.True(box == null);
        }
        // After three hits and two more seconds, the shield has ended, its object is inactive and
        // the pawn can die again.
        Host.StepSeconds(2f);
        Assert.False(shield.IsActive);
        Assert.False(shield.gameObject.activeSelf);
        Assert.True(pc.GetPlayer.CanDie);
    }

    [Fact]
    public void WaveCarriesThePawnHighAndFastThenLetsItDieAgain()
    {
        WaveBooster wave = null;
        Host.Build(() =>
        {
            wave = new GameObject("Wave").AddComponent<WaveBooster>();
            wave.gameObject.AddComponent<Animator>();
            // With a 3 s length, the wave is still carrying the pawn at 2.9 s; by 4.1 s it has set
            // Down and switched itself off.
            Host.SetField(wave, "m_Length", 3f);
            Host.SetField(wave, "m_layerMask", (LayerMask)(1 << Scenes.RoadLayer));
        });
        wave.Use();
        Host.StepSeconds(2.9f);
        Assert.False(pc.GetPlayer.CanDie);
        Assert.Equal(20f, pc.GetPlayer.GetVelocity.z, 3);
        Assert.True(pc.GetPlayer.Location.y > 6f);
        Host.StepSeconds(1.2f);
        Assert.True(wave.GetComponent<Animator>().GetBool("Down"));
        Assert.True(pc.GetPlayer.CanDie);
        Assert.False(wave.gameObject.activeSelf);
    }

    [Fact]
    public void ShotTargetsNowAndThenRollABoosterOrAnotherPawn()
    {
        var biker = pc.GetPlayer;
        int shots = 0;
        // Shoots fresh birds until a shot either swaps the pawn or activates the shield, capped at
        // 500. With the seeded generator the count repeats, and the range requires at least one
        // miss and a hit before the cap.
        while (shots < 500 && pc.GetPlayer == biker && !biker.Boosters[0].IsActive)
        {
            var bird = new GameObject("Bird").AddComponent<Bird>();
            bird.GotShot();
            shots++;
        }
        Assert.InRange(shots, 2, 499);
    }
}
