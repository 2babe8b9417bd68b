/*
 * Feeds mouse and touch input through the host into an InputController and records, in order, the
 * static events it raises. The constructor adds one handler per event that appends to seen, and
 * Seen joins and clears that list, so each check covers only the events since the last call.
 * Dispose runs the base cleanup and then nulls the static event fields by reflection, because
 * static handlers from one test would otherwise stay attached in the next. Input builds a bare
 * scene with an event system and a controller of the given input type (the tests use 0 for mouse
 * and 1 for touch) and steps one frame.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class J05_Gestures : GameTest, System.IDisposable
{
    readonly List<string> seen = new List<string>();

    public J05_Gestures()
    {
        InputController.e_OnUpGesture += () => seen.Add("up");
        InputController.e_OnDownGesture += () => seen.Add("down");
        InputController.e_OnLeftGesture += () => seen.Add("left");
        InputController.e_OnRightGesture += () => seen.Add("right");
        InputController.e_OnTap += () => seen.Add("tap");
        InputController.e_OnTouching += () => seen.Add("contact");
    }

    public new void Dispose()
    {
        base.Dispose();
        foreach (var name in new[] { "OnGesture", "e_OnTap", "e_OnUpGesture", "e_OnDownGesture", "e_OnRightGesture", "e_OnLeftGesture", "e_OnTouching" })
            typeof(InputController).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    string Seen()
    {
        var s = string.Join(" ", seen);
        seen.Clear();
        return s;
    }

    static void Input(int type)
    {
        Host.Build(() =>
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            Host.SetField(new GameObject("Input").AddComponent<InputController>(), "inputType", type);
        });
        Host.Step();
    }

    /// <summary>
    /// Presses at (x, 360) and holds for holdFrames frames, moves by (dx, dy) in one frame, then
    /// releases one frame later unless release is false.
    /// </summary>
    static void Swipe(float dx, float dy, int holdFrames = 4, bool release = true, float x = 640)
    {
        Host.SetMousePosition(x, 360);
        Host.PressMouse();
        Host.Step(holdFrames);
        Host.SetMousePosition(x + dx, 360 + dy);
        Host.Step();
        if (!release) return;
        Host.ReleaseMouse();
        Host.Step();
    }

    static void TouchSwipe(float dx, float dy, float endDx = 0f)
    {
        Host.BeginTouch(0, new Vector2(640, 360));
        Host.Step(4);
        Host.MoveTouch(0, new Vector2(640 + dx, 360 + dy));
        Host.Step();
        Host.EndTouch(0, new Vector2(640 + dx + endDx, 360 + dy));
        Host.Step();
    }

    [Fact]
    public void SwipesDriveTheBikersJumpCrouchLoseShiftAndFire()
    {
        Scenes.Register();
        Host.LoadLevel(2);
        var pawn = (BikerPawn)PlayerController.playerController.GetPlayer;
        var bike = pawn.GetBike;
        Host.SetMousePosition(900, 360);
        Host.StepSeconds(1f);

        // The upward swipe makes the bike jump and starts the shooting animation timer; contact
        // comes on the press, up on the move and tap on the release.
        Swipe(0, 40, x: 900);
        Assert.Equal("contact up tap", Seen());
        Assert.Equal(BasicBicycle.BikeStates.Jumping, bike.BikeState);
        Assert.True(pawn.ShootingAnimTimer > 0f);
        Host.StepSeconds(2f);
        Assert.Equal(BasicBicycle.BikeStates.Driving, bike.BikeState);

        Swipe(0, -40);
        Assert.Equal(BasicBicycle.BikeStates.Crouching, bike.BikeState);
        Host.StepSeconds(2.5f);
        pawn.Shift();
        Host.Step();
        Assert.True(bike._BikeShifting.Timer > 10f);
        // A left swipe ends an active shift: the shift timer, above 10 just after Shift, drops to
        // 0 or below.
        Swipe(-40, 0);
        Assert.True(bike._BikeShifting.Timer <= 0f);
    }

    /// <summary>
    /// The rows mark the thresholds: an upward move of 16 counts and one of 15 does not; a 30-by-40
    /// move counts as up, while 50 by 60 gives no gesture; and a 2-frame hold is too short even at
    /// 40. The release always adds a tap.
    /// </summary>
    [Theory]
    [InlineData(0, 16, 4, "contact up tap")]
    [InlineData(0, -40, 4, "contact down tap")]
    [InlineData(-40, 0, 4, "contact left tap")]
    [InlineData(40, 0, 4, "contact right tap")]
    [InlineData(30, 40, 4, "contact up tap")]
    [InlineData(0, 15, 4, "contact tap")]
    [InlineData(50, 60, 4, "contact tap")]
    [InlineData(0, 40, 2, "contact tap")]
    public void MouseSwipeNeedsLengthStraightnessAndHoldTime(float dx, float dy, int hold, string expected)
    {
        Input(0);
        Swipe(dx, dy, hold);
        Assert.Equal(expected, Seen());
    }

    [Fact]
    public void MouseGivesOneGesturePerPressUntilReleased()
    {
        Input(0);
        // Once up has been raised, further moves in the same press (100 up, then 60 left) give no
        // second gesture; the tap only comes with the release.
        Swipe(0, 40, release: false);
        Host.SetMousePosition(640, 460);
        Host.Step();
        Host.SetMousePosition(580, 460);
        Host.Step();
        Assert.Equal("contact up", Seen());
        Host.ReleaseMouse();
        Host.Step();
        Swipe(0, -40);
        Assert.Equal("tap contact down tap", Seen());
    }

    [Fact]
    public void PressAndReleaseOverUIRaiseNoContactOrTap()
    {
        Input(0);
        // With the pointer over UI, a press and release without movement raise nothing, not even
        // contact.
        Host.PointerOverUI = true;
        Swipe(0, 0);
        Assert.Equal("", Seen());
    }

    [Fact]
    public void MutedFrameDropsTheGestureButStillLatches()
    {
        Input(0);
        Host.SetMousePosition(640, 360);
        Host.PressMouse();
        Host.Step(4);
        // The mute is set after the 4-frame hold, so the 60-unit move in that frame is dropped;
        // the next move gives nothing either, because the press has already latched, and the flag
        // has cleared itself.
        InputController.DontUseGesturesForOneFrame = true;
        Host.SetMousePosition(640, 300);
        Host.Step();
        Host.SetMousePosition(640, 200);
        Host.Step();
        Assert.Equal("contact", Seen());
        Assert.False(InputController.DontUseGesturesForOneFrame);
    }

    /// <summary>
    /// For touch, a 40-by-40 move still counts as up; the 10-unit move gives no gesture, and ending
    /// 4 units away from the last touch position gives no tap.
    /// </summary>
    [Theory]
    [InlineData(0, 40, 0, "contact up tap")]
    [InlineData(0, -40, 0, "contact down tap")]
    [InlineData(-40, 0, 0, "contact left tap")]
    [InlineData(40, 0, 0, "contact right tap")]
    [InlineData(40, 40, 0, "contact up tap")]
    [InlineData(0, 10, 4, "contact")]
    public void TouchRaisesGesturesAndTapsOnlyOnAStillRelease(float dx, float dy, float endDx, string expected)
    {
        Input(1);
        TouchSwipe(dx, dy, endDx);
        Assert.Equal(expected, Seen());
    }

    [Fact]
    public void TouchGivesOneGesturePerTouchUntilItEnds()
    {
        Input(1);
        Host.BeginTouch(0, new Vector2(640, 360));
        Host.Step(4);
        // Two 40-unit upward moves within one touch raise up only once.
        Host.MoveTouch(0, new Vector2(640, 400));
        Host.Step();
        Host.MoveTouch(0, new Vector2(640, 440));
        Host.Step();
        Host.EndTouch(0, new Vector2(640, 440));
        Host.Step();
        Assert.Equal("contact up tap", Seen());
        TouchSwipe(0, -40);
        Assert.Equal("contact down tap", Seen());
    }
}
