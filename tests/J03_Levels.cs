/*
 * Exercises World's level changes from the menu and from the race (level 2): the exit listener,
 * the restored time scale, and the shield balance passing between the store asset and the player's
 * boosters.
 */
using Soomla.Store.InAppStore;
using UnityEngine;
using Xunit;

public class J03_Levels : GameTest
{
    [Fact]
    public void LoadLevelRunsTheExitListenersOnceRestoresTimeAndLoads()
    {
        Scenes.Register();
        Host.LoadLevel(1);
        int exits = 0;
        World.onLevelExit = () => exits++;
        World.world.SetTimeScale(World.TimeScales.pause);
        Assert.Equal(0f, Time.timeScale);

        World.world.LoadLevel(2);
        Assert.Equal(1, exits);
        Assert.Equal(1f, Time.timeScale);
        Host.Step();
        Assert.Equal(2, Application.loadedLevel);
        Assert.NotNull(PlayerController.playerController);

        // Still 1 after a second load, so the listener set above does not run on later loads.
        World.world.LoadLevel(1);
        Assert.Equal(1, exits);
    }

    [Fact]
    public void LeavingARaceSavesTheBoostersItUsed()
    {
        // The balance is set before the race loads, so the player starts with 2 shields; using one
        // leaves 1, and leaving the race writes that 1 back to the store.
        StoreAssets.SHIELD.ResetBalance(2);
        Scenes.Register();
        Host.LoadLevel(2);
        Host.StepSeconds(0.1f);
        var pc = PlayerController.playerController;
        pc.TryUseBooster(0);
        Assert.True(pc.GetPlayer.Boosters[0].IsActive);
        Assert.Equal(1, pc.PlayerBoosters.ShieldAmount);
        World.world.LoadLevel(1);
        Assert.Equal(1, StoreAssets.SHIELD.GetBalance());
    }

    [Fact]
    public void WorldWithoutBoostersRefusesThem()
    {
        StoreAssets.SHIELD.ResetBalance(2);
        Scenes.Register();
        Host.LoadLevel(2);
        // useBoosters is switched off after loading but before any frame runs, and TryUseBooster
        // then refuses, keeping both shields.
        Host.SetField(World.world, "useBoosters", false);
        Host.StepSeconds(0.1f);
        var pc = PlayerController.playerController;
        pc.TryUseBooster(0);
        Assert.False(pc.GetPlayer.Boosters[0].IsActive);
        Assert.Equal(2, pc.PlayerBoosters.ShieldAmount);
    }
}
