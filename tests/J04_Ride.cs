/*
 * Loads the race (level 2) and checks the pawns the player controller keeps in its private pool
 * and how far the rider travels. Pool reads that array by reflection: slot 0 is the player's pawn,
 * chosen by the saved DefaultPawnIndex, while slots 1 and 2 stay inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J04_Ride : GameTest
{
    static PlayerPawn[] Pool(PlayerController pc) { return Host.GetField<PlayerPawn[]>(pc, "pawnsPool"); }

    static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    [Fact]
    public void BikerRidesForwardAndTheHudShowsDistanceAndCoins()
    {
        Scenes.Register();
        Host.LoadLevel(2);
        var pc = PlayerController.playerController;
        var pool = Pool(pc);
        Assert.IsType<BikerPawn>(pc.GetPlayer);
        Assert.Same(pool[0], pc.GetPlayer);
        Assert.IsType<TransformerBooster>(pool[1]);
        Assert.IsType<DragonPawn>(pool[2]);
        Assert.False(pool[1].gameObject.activeSelf || pool[2].gameObject.activeSelf);

        Host.Step();
        float z = pc.GetPlayer.Location.z;
        Assert.Equal("00000", Text("DistanceText"));
        // Five seconds must cover more than 40 units of z, with TraveledDistance between 40 and
        // 80; both HUD texts are zero-padded to five digits, so 57 shows as 00057.
        Host.StepSeconds(5f);
        Assert.True(pc.GetPlayer.Location.z - z > 40f);
        Assert.InRange(pc.TraveledDistance, 40, 80);
        Assert.True(pc.Coins > 0);
        Assert.Equal(pc.TraveledDistance.ToString("00000"), Text("DistanceText"));
        Assert.Equal(pc.Coins.ToString("00000"), Text("CoinsText"));
    }

    [Fact]
    public void SavedDefaultPawnIndexPicksThePawn()
    {
        PlayerPrefs.SetInt("DefaultPawnIndex", 1);
        Scenes.Register();
        Host.LoadLevel(2);
        Assert.IsType<BearPawn>(PlayerController.playerController.GetPlayer);
        Assert.IsType<TransformerBooster>(Pool(PlayerController.playerController)[1]);
    }
}
