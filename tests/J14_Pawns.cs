/*
 * Checks each pawn kind inside a race started by J12_Enemies.Race; passing 1 as the second
 * argument starts with a BearPawn. Pawns are swapped with number keys, SoftSwitchPawn or
 * HardSwitchPawn. They are driven with a simulated upward swipe, Crouch, Fire and boxes tagged
 * collideObject. The tests check positions, velocities and animator flags, and that the BikerPawn
 * returns when a pawn's time runs out or it hits an obstacle.
 */
using UnityEngine;
using Xunit;

public class J14_Pawns : GameTest
{
    /// <summary>
    /// Presses at (300, 300), holds for five frames, moves 60 pixels up and releases. Each step
    /// gets its own frame, so input handling sees press, move and release separately.
    /// </summary>
    static void SwipeUp()
    {
        Host.SetMousePosition(300, 300);
        Host.PressMouse();
        Host.Step(5);
        Host.SetMousePosition(300, 360);
        Host.Step();
        Host.ReleaseMouse();
        Host.Step();
    }

    /// <summary>
    /// An 8 by 8 box carrying the collideObject tag and a CollidingObject, which the pawns below
    /// smash on contact.
    /// </summary>
    static GameObject Box(Vector3 at)
    {
        var box = new GameObject("Box") { tag = "collideObject" };
        box.transform.position = at;
        box.transform.localScale = new Vector3(8, 8, 1);
        box.AddComponent<BoxCollider>();
        box.AddComponent<CollidingObject>();
        return box;
    }

    [Fact]
    public void KeysOneToThreeSwitchPawnsInPlaceAndRebindGestures()
    {
        var pc = J12_Enemies.Race(30);
        var biker = pc.GetPlayer;
        // Key 3 gives a DragonPawn placed more than 100 units from the biker, at a z between 10
        // and 20. Key 2 then gives a TransformerBooster and kills the dragon, and key 1 brings
        // back the same biker instance, now beyond z 60.
        Host.TapKey(KeyCode.Alpha3);
        var dragon = Assert.IsType<DragonPawn>(pc.GetPlayer);
        Assert.True(Vector3.Distance(dragon.Location, biker.Location) > 100f);
        Assert.InRange(dragon.Location.z, 10f, 20f);
        // The swipe is rebound to the dragon, so it climbs above y 6 within three seconds.
        SwipeUp();
        Host.StepSeconds(3f);
        Assert.True(dragon.Location.y > 6f);

        Host.TapKey(KeyCode.Alpha2);
        Assert.IsType<TransformerBooster>(pc.GetPlayer);
        Assert.False(dragon.IsAlive);
        Host.TapKey(KeyCode.Alpha1);
        Assert.Same(biker, pc.GetPlayer);
        Assert.True(biker.Location.z > 60f);
    }

    [Fact]
    public void DragonFliesUntilItsTimeIsUpThenTheDefaultPawnReturns()
    {
        var pc = J12_Enemies.Race(30);
        pc.SoftSwitchPawn(2);
        var dragon = pc.GetPlayer;
        // Shortening m_lifeTime before Assemble makes the dragon expire 1.5 s in, so the biker is
        // back at 2 s. Before that it gains about 20 units of z per second at a height of 2 to 5.
        Host.SetField(dragon, "m_lifeTime", 1.5f);
        dragon.Assemble();
        float z = dragon.Location.z;
        Host.StepSeconds(1f);
        Assert.Equal(z + 20f, dragon.Location.z, 0);
        Assert.InRange(dragon.Location.y, 2f, 5f);
        Host.StepSeconds(1f);
        Assert.IsType<BikerPawn>(pc.GetPlayer);
        Assert.False(dragon.IsAlive);
        Assert.True(dragon.GetComponent<Animator>().GetBool("Die"));
    }

    [Fact]
    public void TheBlocksGoOnUnderTheDragonSoTheBikerRidesOnWhenItsTimeIsUp()
    {
        var pc = J12_Enemies.Race(30);
        Host.TapKey(KeyCode.Alpha3);
        // By 21 s the dragon from key 3 has given way. The biker must then be on road: at a height
        // of 1 to 1.5, and 8 to 16 units further in z after one more second.
        Host.StepSeconds(21f);
        var biker = Assert.IsType<BikerPawn>(pc.GetPlayer);
        float z = biker.Location.z;
        Host.StepSeconds(1f);
        Assert.InRange(biker.Location.y, 1f, 1.5f);
        Assert.InRange(biker.Location.z - z, 8f, 16f);
    }

    [Fact]
    public void DragonHittingAnObstacleSmashesItAndHandsBackToTheBiker()
    {
        var pc = J12_Enemies.Race(30);
        // The box sits 10 units ahead; within a second the dragon reaches it, destroys it and
        // hands control back to the biker.
        pc.HardSwitchPawn(2);
        var box = Box(pc.GetPlayer.Location + new Vector3(0, 0, 10));
        Host.StepSeconds(1f);
        Assert.True(box == null);
        Assert.IsType<BikerPawn>(pc.GetPlayer);
    }

    [Fact]
    public void TransformerRunsSmashesAndExplodesWhenItsTimeIsUp()
    {
        var pc = J12_Enemies.Race(30);
        pc.HardSwitchPawn(1);
        var t = pc.GetPlayer;
        // The transformer's field is lifeTime rather than m_lifeTime. Set to 2 s, it is still
        // running at 1 s, moving at speed 10, and has destroyed the box 8 ahead. By 2.5 s it has
        // handed back, with the explosion shown and the main mesh hidden.
        Host.SetField(t, "lifeTime", 2f);
        t.Assemble();
        var box = Box(t.Location + new Vector3(0, 0, 8));
        Host.StepSeconds(1f);
        Assert.Equal(10f, t.GetVelocity.z, 3);
        Assert.True(box == null);
        Host.StepSeconds(1.5f);
        Assert.IsType<BikerPawn>(pc.GetPlayer);
        Assert.True(Host.GetField<Animation>(t, "explosionAnim").gameObject.activeSelf);
        Assert.False(Host.GetField<GameObject>(t, "mainMesh").activeSelf);
    }

    [Fact]
    public void BearStateFollowsJumpAndCrouch()
    {
        var bear = (BearPawn)J12_Enemies.Race(30, 1).GetPlayer;
        SwipeUp();
        // The jump state is set as soon as the swipe ends. After a crouch, the state is crouch on
        // the next frame and back to idle within 3.2 s.
        Assert.Equal(BearPawn.BearStates.jump, bear.GetBearState);
        Host.StepSeconds(2f);
        bear.Crouch();
        Host.Step();
        Assert.Equal(BearPawn.BearStates.crouch, bear.GetBearState);
        Host.StepSeconds(3.2f);
        Assert.Equal(BearPawn.BearStates.idle, bear.GetBearState);
    }

    [Fact]
    public void BearRunsJumpsCrouchesAndThrows()
    {
        var pc = J12_Enemies.Race(30, 1);
        var bear = Assert.IsType<BearPawn>(pc.GetPlayer);
        var anim = bear.GetComponent<Animator>();
        Host.StepSeconds(1f);
        Assert.Equal(15f, bear.GetVelocity.z, 1);

        float y = bear.Location.y;
        SwipeUp();
        Host.StepSeconds(0.3f);
        Assert.True(bear.Location.y > y + 1f);
        Host.StepSeconds(2f);

        bear.Crouch();
        Host.Step();
        // Crouching halves the sphere collider radius from 1 to 0.5 and sets the animator state
        // integer to 1; both revert within 3.2 s.
        Assert.Equal(0.5f, bear.GetComponent<SphereCollider>().radius);
        Assert.Equal(1, anim.GetInteger("state"));
        Host.StepSeconds(3.2f);
        Assert.Equal(1f, bear.GetComponent<SphereCollider>().radius);
        Assert.Equal(0, anim.GetInteger("state"));

        // Aims at the right part of the screen. Fire sets Throw, the throw itself is invoked
        // directly through ThrowSamogon, and its Bullet clone exists 0.2 s later.
        Host.SetMousePosition(Screen.width * 0.8f, Screen.height * 0.5f);
        Host.Step();
        bear.Fire();
        Assert.True(anim.GetBool("Throw"));
        bear.ThrowSamogon();
        Host.StepSeconds(0.2f);
        Assert.NotNull(GameObject.Find("Bullet(Clone)"));
    }
}
