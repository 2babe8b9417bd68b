/*
 * Tests camera behaviour and aiming helpers. Two tests run the race level. One checks that
 * CameraFollow stays close behind the pawn near x 15 and moves out during a jump and back after
 * it. The other checks that the pawn's CameraSettings mode switches between a level stable view
 * and a small handheld sway. The rest build bare objects to test a one-second fade that runs at
 * zero time scale, parts that pitch toward the cursor, a projector that keeps its height above its
 * target, and a mouse-drag orbit with a downward tilt limit.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J19_Camera : GameTest
{
    /// <summary>
    /// Components are added in the order given.
    /// </summary>
    static GameObject Obj(string name, Vector3 pos, params System.Type[] types)
    {
        var go = new GameObject(name);
        go.transform.position = pos;
        foreach (var t in types) go.AddComponent(t);
        return go;
    }

    [Fact]
    public void CameraFollowsTheRiderAndMovesOutOnAJump()
    {
        Scenes.Register();
        Host.LoadLevel(2);
        var cam = CameraFollow.playerCamera.transform;
        var pawn = PlayerController.playerController.GetPlayer;
        Host.StepSeconds(3f);
        // The camera trails the pawn by 0 to 2 in z and sits at x 15. It is tilted slightly, by
        // more than 0.001 but under 5 degrees.
        Assert.InRange(pawn.Location.z - cam.position.z, 0f, 2f);
        Assert.Equal(15f, cam.position.x, 1);
        Assert.InRange(Quaternion.Angle(cam.localRotation, Quaternion.identity), 0.001f, 5f);

        pawn.Jump();
        Host.StepSeconds(1f);
        // During the jump x goes above 16; five seconds later it is back under 15.5 and still
        // close behind.
        Assert.True(cam.position.x > 16f);
        Host.StepSeconds(5f);
        Assert.True(cam.position.x < 15.5f);
        Assert.InRange(pawn.Location.z - cam.position.z, 0f, 2f);
    }

    [Fact]
    public void StableCameraLevelsOutAndHandheldSwaysWithoutDrifting()
    {
        Scenes.Register();
        Host.LoadLevel(2);
        var cam = CameraFollow.playerCamera.transform;
        var settings = Host.GetField<CameraSettings>(PlayerController.playerController.GetPlayer, "cameraSettings");
        Host.Step();
        settings.m_cameraMode = CameraSettings.CameraMode.stable;
        Host.StepSeconds(3f);
        // Stable mode levels the camera to no rotation within one decimal place. Handheld then
        // sways so that the summed pitch and yaw offsets stay between 0.001 and 1 degree: it moves
        // but does not drift.
        Assert.Equal(0f, Quaternion.Angle(cam.localRotation, Quaternion.identity), 1);
        settings.m_cameraMode = CameraSettings.CameraMode.handheld;
        Host.StepSeconds(3.5f);
        Vector3 e = cam.localEulerAngles;
        Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(0f, e.x)) + Mathf.Abs(Mathf.DeltaAngle(0f, e.y)), 0.001f, 1f);
    }

    [Fact]
    public void FadeTakesASecondOfRealTimeAndFindsThePanelByName()
    {
        Image panel = null;
        CameraImageEffects fx = null;
        Host.Build(() =>
        {
            panel = Obj("UIFadePanel", Vector3.zero, typeof(Image)).GetComponent<Image>();
            fx = Obj("Camera", Vector3.zero, typeof(CameraImageEffects)).GetComponent<CameraImageEffects>();
            Host.SetField(fx, "cameraFade", new CameraImageEffects.CameraFade());
        });
        // Time scale 0 shows the fade runs on real time. The alpha, going from white to
        // transparent, is partway at 0.1 s, still above 0 at 0.9 s and exactly 0 at 1.05 s. The
        // panel is found by its UIFadePanel name, not assigned on the component.
        Time.timeScale = 0f;
        fx.StartCoroutine(CameraImageEffects.cameraImageEffects.Fade.exec_FadeToColor(Color.white, new Color(0, 0, 0, 0), 1f));
        Host.StepSeconds(0.1f);
        Assert.InRange(panel.color.a, 0.05f, 0.95f);
        Host.StepSeconds(0.8f);
        Assert.True(panel.color.a > 0f);
        Host.StepSeconds(0.15f);
        Assert.Equal(0f, panel.color.a);
    }

    [Fact]
    public void AimingPartsPitchTowardTheCursor()
    {
        GameObject look = null, hand = null, bone = null, projector = null, animated = null;
        Host.Build(() =>
        {
            // A camera at x 10 turned -90 degrees about y looks along -x toward the origin, where
            // the aiming objects stand.
            var cam = Obj("Main Camera", new Vector3(10f, 0f, 0f), typeof(Camera));
            cam.tag = "MainCamera";
            cam.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
            Host.SetMousePosition(1000, 600);
            look = Obj("Look", Vector3.zero, typeof(LookAtMove));
            hand = Obj("Hand", Vector3.zero, typeof(HandCtrl));
            bone = Obj("Bone", Vector3.zero);
            Host.SetField(hand.GetComponent<HandCtrl>(), "planeDirection", Vector3.right);
            Host.SetField(hand.GetComponent<HandCtrl>(), "targetBone", bone.transform);
            projector = Obj("Projector", new Vector3(0f, 10f, 0f), typeof(ProjectorCtrl));
            Host.SetField(projector.GetComponent<ProjectorCtrl>(), "target", look.transform);
            animated = Obj("Animated", Vector3.zero, typeof(Animator), typeof(CameraAnimationController));
        });
        // Before any frame has run, TurnAnimatorOff is expected to throw; after steps it disables
        // the Animator.
        Assert.Throws<System.NullReferenceException>(() => animated.GetComponent<CameraAnimationController>().TurnAnimatorOff());
        Host.Step();
        Assert.Equal(326.3f, look.transform.eulerAngles.x, 0);
        Assert.Equal(0f, look.transform.eulerAngles.y, 1);
        // After two UpdateHand calls, the hand and its target bone have the same pitch as the look
        // object; ResetRotation brings the hand back to 0.
        for (int i = 0; i < 2; i++) hand.GetComponent<HandCtrl>().UpdateHand();
        Assert.Equal(326.3f, hand.transform.eulerAngles.x, 0);
        Assert.Equal(326.3f, bone.transform.eulerAngles.x, 0);
        hand.GetComponent<HandCtrl>().ResetRotation();
        Assert.Equal(0f, hand.transform.eulerAngles.x, 1);

        // The projector started 10 above its target at the origin. After the target moves to (0,
        // 2, 7) and one frame runs, it sits at (0, 12, 7) and points straight down.
        look.transform.position = new Vector3(0f, 2f, 7f);
        Host.Step();
        Assert.Equal(new Vector3(0f, 12f, 7f), projector.transform.position);
        Assert.True(Vector3.Distance(Vector3.down, projector.transform.forward) < 1e-4f);

        animated.GetComponent<CameraAnimationController>().TurnAnimatorOff();
        Assert.False(animated.GetComponent<Animator>().enabled);
        animated.GetComponent<CameraAnimationController>().TurnAnimatorOn();
        Assert.True(animated.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void MouseOrbitTurnsWhileDraggedAndTiltsDownNoMoreThanItsLimit()
    {
        GameObject orbit = null;
        Host.Build(() => orbit = Obj("Orbit", Vector3.zero, typeof(MouseOrbit)));
        Host.SetMousePosition(640, 360);
        Host.PressMouse();
        // Drags 5 pixels right and 5 down each frame for 60 frames. Yaw turns by 5 to 90 degrees,
        // and the view ends tilted down to a forward.y of -0.35 and no further.
        for (int i = 1; i <= 60; i++)
        {
            Host.SetMousePosition(640 + i * 5, 360 - i * 5);
            Host.Step();
        }
        Assert.InRange(orbit.transform.eulerAngles.y, 5f, 90f);
        Assert.Equal(-0.35f, orbit.transform.forward.y, 2);
    }
}
