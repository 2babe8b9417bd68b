/*
 * Runs the race (level 2) with the biker pawn and drives the bike through the pawn's Jump, Crouch,
 * Shift and LoseShift calls. Each result is checked against time stepped by the host, covering
 * bike state, velocity, the top collider, animator state, camera distance, audio and the HUD gear
 * images. Race loads the scene, caches the pawn, bike and rigidbody, gives the three bike audio
 * sources a one-second clip (44100 samples at 44100 Hz) and steps one second before the test acts.
 * AnimState and Audio read private fields by reflection.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J06_Bike : GameTest
{
    BikerPawn pawn;
    BasicBicycle bike;
    Rigidbody body;

    void Race()
    {
        Scenes.Register();
        Host.LoadLevel(2);
        pawn = (BikerPawn)PlayerController.playerController.GetPlayer;
        bike = pawn.GetBike;
        body = bike.GetComponent<Rigidbody>();
        foreach (var name in new[] { "wheelAudio", "thumpAudio", "whooshAudio" })
            Audio(name).clip = AudioClip.Create(name, 44100, 1, 44100, false);
        Host.StepSeconds(1f);
    }

    int AnimState() { return Host.GetField<Animator>(Host.GetField(pawn, "animation"), "animator").GetInteger("state"); }
    AudioSource Audio(string name) { return Host.GetField<AudioSource>(bike, name); }
    static CameraFollow.CameraXPosition CamDistance() { return CameraFollow.playerCamera.CameraDistance; }

    [Fact]
    public void BikerJumpsTwiceInTheAirAndLandsRiding()
    {
        Race();
        pawn.Jump();
        Assert.Equal(BasicBicycle.BikeStates.Jumping, bike.BikeState);
        // A jump sets the vertical velocity to 10, with animator state 1 and the far camera.
        Assert.Equal(10f, body.velocity.y, 3);
        Assert.True(Audio("whooshAudio").isPlaying);
        Assert.Equal(1, AnimState());
        Assert.Equal(CameraFollow.CameraXPosition.far, CamDistance());
        Host.StepSeconds(0.6f);
        Assert.False(bike.IsGrounded);
        Assert.False(Audio("wheelAudio").isPlaying);

        // A jump in the air resets the vertical velocity to 10; a third jump 0.3 s later is
        // refused, so gravity has brought the velocity below 9.
        pawn.Jump();
        Assert.Equal(10f, body.velocity.y, 3);
        Host.StepSeconds(0.3f);
        pawn.Jump();
        Assert.True(body.velocity.y < 9f);

        // Steps up to 300 frames until the bike touches down; one more frame lets the landing
        // restore the riding state, animation and camera and start the wheel and thump audio.
        for (int i = 0; i < 300 && !bike.IsGrounded; i++) Host.Step();
        Host.Step();
        Assert.Equal(BasicBicycle.BikeStates.Driving, bike.BikeState);
        Assert.Equal(0, AnimState());
        Assert.Equal(CameraFollow.CameraXPosition.normal, CamDistance());
        Assert.True(Audio("wheelAudio").isPlaying && Audio("thumpAudio").isPlaying);
    }

    [Fact]
    public void EachJumpFromTheGroundAllowsOneAirJump()
    {
        Race();
        pawn.Jump();
        Host.StepSeconds(0.3f);
        for (int i = 0; i < 300 && !bike.IsGrounded; i++) Host.Step();
        // A fresh jump from the ground restores the air jump, so the jump 0.3 s later gets the
        // full 10 again.
        pawn.Jump();
        Host.StepSeconds(0.3f);
        pawn.Jump();
        Assert.Equal(10f, body.velocity.y, 3);
    }

    [Fact]
    public void AJumpDoesATrick()
    {
        Race();
        pawn.Jump();
        float most = 0f;
        for (int i = 0; i < 60; i++)
        {
            Host.Step();
            // Tracks the largest angle from the identity rotation over the 60 frames after the
            // jump; it must exceed 30 degrees.
            most = Mathf.Max(most, Quaternion.Angle(bike.transform.rotation, Quaternion.identity));
        }
        Assert.True(most > 30f, most.ToString());
    }

    [Fact]
    public void CrouchLowersTheBikeForTwoSecondsThenRides()
    {
        Race();
        var top = Host.GetField<BoxCollider>(bike, "BikeTopBoxCol");
        pawn.Crouch();
        Assert.Equal(BasicBicycle.BikeStates.Crouching, bike.BikeState);
        Assert.Equal(2, AnimState());
        Assert.Equal(CameraFollow.CameraXPosition.close, CamDistance());
        // 1.9 s and then 0.2 s bracket two seconds: the top box collider stays off while crouching
        // and is back on with driving.
        Host.StepSeconds(1.9f);
        Assert.False(top.enabled);
        Assert.Equal(BasicBicycle.BikeStates.Crouching, bike.BikeState);
        Host.StepSeconds(0.2f);
        Assert.True(top.enabled);
        Assert.Equal(BasicBicycle.BikeStates.Driving, bike.BikeState);
    }

    [Fact]
    public void ShiftRaisesTheSpeedLimitForItsLengthThenCoolsDown()
    {
        Race();
        pawn.CanDie = false;
        var gearHot = GameObject.Find("GearHot").GetComponent<Image>();
        var gear = GameObject.Find("Gear").GetComponent<Image>();
        var trail = bike.GetComponentInChildren<TrailRenderer>();
        pawn.Shift();
        Assert.Equal(BasicBicycle.BikeStates.Shifting, bike.BikeState);
        Assert.False(pawn.ReadyToShifting());
        // At 9.5 s the shift is still on, with the limit above 340, the speed above 300, the trail
        // on and the hot gear shown; by 10.5 s it has ended and the limit is at or below the
        // default.
        Host.StepSeconds(9.5f);
        Assert.True(bike.LimitSpeed > 340f && bike.XZSpeed > 300f);
        Assert.True(trail.enabled);
        Assert.True(gearHot.color.a > 0.9f && gear.color.a < 0.1f);
        Host.StepSeconds(1f);
        Assert.NotEqual(BasicBicycle.BikeStates.Shifting, bike.BikeState);
        Assert.True(bike.LimitSpeed <= bike.DefaultMaxSpeed);
        Assert.False(trail.enabled);
        // Three seconds after the shift ends, the gear alpha lies between 0.2 and 0.3 and Shift is
        // refused; 6.6 s later it is ready and accepted again.
        Host.StepSeconds(3f);
        Assert.InRange(gear.color.a, 0.2f, 0.3f);

        pawn.Shift();
        Assert.NotEqual(BasicBicycle.BikeStates.Shifting, bike.BikeState);
        Host.StepSeconds(6.6f);
        Assert.True(pawn.ReadyToShifting());
        pawn.Shift();
        Assert.Equal(BasicBicycle.BikeStates.Shifting, bike.BikeState);
    }

    [Fact]
    public void LosingTheShiftBringsTheLimitBackDown()
    {
        Race();
        pawn.Shift();
        Host.StepSeconds(5f);
        Assert.True(bike.LimitSpeed > 300f);
        // LoseShift 5 s into a shift brings the limit back to the default within 2 s and ends the
        // shifting state.
        pawn.LoseShift();
        Host.StepSeconds(2f);
        Assert.True(bike.LimitSpeed <= bike.DefaultMaxSpeed);
        Assert.NotEqual(BasicBicycle.BikeStates.Shifting, bike.BikeState);
    }

    [Fact]
    public void GearButtonHidesForAPawnWithoutABike()
    {
        // Pawn index 1 picks the bear pawn (as the ride tests show); two frames are enough for the
        // shift button to be gone.
        PlayerPrefs.SetInt("DefaultPawnIndex", 1);
        Scenes.Register();
        Host.LoadLevel(2);
        Host.Step(2);
        Assert.Null(GameObject.Find("ShiftButton"));
    }
}
