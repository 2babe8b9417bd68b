/*
 * Runs several small helpers for one simulated second, as four frames of a quarter second each,
 * and checks each result: spin, background tile scroll, stretch, limb IK targets, a delayed action
 * and a Timer. Make adds a component and sets its fields from name and value pairs. The last part
 * spawns a copy at a given position, destroys it and checks the null test on it.
 */
using UnityEngine;
using Xunit;

public class J30_Helpers : GameTest
{
    static T Make<T>(string name, params object[] fields) where T : Component
    {
        var c = new GameObject(name).AddComponent<T>();
        // Pairs are read two at a time, so the fields must list each name followed by its value.
        for (int i = 0; i < fields.Length; i += 2) Host.SetField(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    [Fact]
    public void HelpersSpinScrollStretchPinLimbsAndRunDelayedActions()
    {
        Host.FrameTime = 0.25f;
        Transform spin = null, tile = null, stretch = null, hand = new GameObject("Hand").transform;
        hand.position = new Vector3(1, 2, 3);
        Animator animator = null;
        Host.Build(() =>
        {
            spin = Make<SpinObject>("Spin", "direction", Vector3.up, "speed", 90f).transform;
            tile = Make<BGTile>("Tile", "speed", -4f, "xStartPosition", 10f).transform;
            tile.localPosition = new Vector3(2, 0, 0);
            stretch = Make<Stretch>("Stretch", "stretchOnEnable", true, "useStartScale", true, "targetScale", Vector3.one).transform;
            Make<CharacterIKController>("Rider", "rightHandTarget", hand, "leftHandTarget", hand, "rightFootTarget", hand, "leftFootTarget", hand);
            animator = GameObject.Find("Rider").AddComponent<Animator>();
        });
        // With stretch on enable and start scale used, the object begins at zero scale and grows
        // to about one over the second.
        Assert.Equal(Vector3.zero, stretch.localScale);
        int delayed = 0, timed = 0;
        spin.GetComponent<SpinObject>().StartCoroutine(Coroutines.InvokeActionWithDelay(0.6f, () => delayed++));
        var timer = new Timer(0.4f, () => timed++);
        for (int i = 0; i < 4; i++)
        {
            timer.TickTimer();
            Host.Step();
        }

        // Ninety degrees per second for one second gives 90.
        Assert.Equal(90f, spin.eulerAngles.y, 3);
        Assert.Equal(9f, tile.localPosition.x, 3);
        Assert.InRange(stretch.localScale.x, 0.95f, 1.05f);
        Assert.Equal(hand.position, animator.GetIKPosition(AvatarIKGoal.RightHand));
        Assert.Equal(1f, animator.GetIKPositionWeight(AvatarIKGoal.RightHand));
        // The 0.6-second delay has passed once within the second, and the Timer, ticked four
        // times, has fired once.
        Assert.Equal(1, delayed);
        Assert.Equal(1, timed);
        Assert.True(timer.IsDone());

        var copy = Extension.SpawnGameObject(hand.gameObject, Vector3.one, Quaternion.identity);
        Assert.Equal(Vector3.one, copy.transform.position);
        Object.Destroy(copy);
        // Unity destroys objects after the current frame, so a step is needed before the copy
        // reads as null.
        Host.Step();
        Assert.True(spin.GetComponent<SpinObject>().isObjectNull(copy));
    }

    [Theory]
    [InlineData(30f, 20f)]
    [InlineData(300f, 340f)]
    public void ClampRotationLimitsTheLeanBothWaysAndDropsOtherAxes(float x, float expected)
    {
        var t = new GameObject("Arm").transform;
        t.eulerAngles = new Vector3(x, 40, 10);
        // A lean of 30 is clamped to 20, and 300, which is -60, is clamped to 340, which is -20;
        // the y angle goes to zero.
        t.ClampRotation(20);
        Assert.Equal(expected, t.eulerAngles.x, 3);
        Assert.Equal(0f, t.eulerAngles.y, 3);
    }
}
