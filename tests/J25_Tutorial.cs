/*
 * Drives the tutorial level from the registered scenes. It checks the delayed skip button, the
 * jump hint, the finish message and the return to level 1, as well as skipping and dying. RideTo
 * steps until the player reaches a given z, capped at 1200 frames so a stuck player fails the
 * assertion instead of hanging.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J25_Tutorial : GameTest
{
    static void Tutorial()
    {
        Scenes.Register();
        Host.LoadLevel(6);
        Host.Step();
    }

    static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

    static void RideTo(float z)
    {
        for (int i = 0; i < 1200 && PlayerController.playerController.GetPlayer.Location.z < z; i++) Host.Step();
    }

    [Fact]
    public void TutorialShowsSkipAndHintsThenEndsInTheMenu()
    {
        Tutorial();
        var skip = Find<Button>("SkipButton");
        var group = skip.GetComponent<CanvasGroup>();
        Assert.False(skip.enabled);
        Assert.Equal(0f, group.alpha);
        // The skip button stays disabled through about two seconds and is enabled just after; its
        // group then fades to full alpha by about three seconds.
        Host.StepSeconds(1.9f);
        Assert.False(skip.enabled);
        Host.StepSeconds(0.2f);
        Assert.True(skip.enabled);
        Host.StepSeconds(1.1f);
        Assert.InRange(group.alpha, 0.95f, 1.05f);

        RideTo(42f);
        var text = Find<Text>("TutorialMessage");
        var arrow = Find<Image>("TutorialArrow");
        Assert.Equal("SWIPE UP TO JUMP", text.text);
        Assert.True(text.enabled);
        Assert.Equal(90f, arrow.rectTransform.eulerAngles.z, 1);
        Host.StepSeconds(1.5f);
        Assert.Equal(1f, arrow.color.a, 2);
        // Between 1.5 and 4.5 seconds after the hint, the message hides and the arrow fades to
        // transparent.
        Host.StepSeconds(3f);
        Assert.False(text.enabled);
        Assert.Equal(0f, arrow.color.a, 2);

        RideTo(118f);
        PlayerController.playerController.GetPlayer.Jump();
        for (int i = 0; i < 600 && text.text != "WELL DONE!"; i++) Host.Step();
        Assert.True(text.enabled && text.text == "WELL DONE!");
        // At 3.8 seconds after the finish message the tutorial level is still loaded, and by 4.1
        // seconds level 1 is.
        Host.StepSeconds(3.8f);
        Assert.Equal(6, Application.loadedLevel);
        Host.StepSeconds(0.3f);
        Assert.Equal(1, Application.loadedLevel);
        Assert.False(GamePrefs.FirstStart);
    }

    [Fact]
    public void SkipLeavesTheTutorialForGood()
    {
        Tutorial();
        Host.StepSeconds(1f);
        // Host.Click returns false here because one second in the button is not yet enabled.
        Assert.False(Host.Click("SkipButton"));
        Host.StepSeconds(1.1f);
        Assert.True(Host.Click("SkipButton"));
        Host.Step();
        Assert.Equal(1, Application.loadedLevel);
        Assert.False(GamePrefs.FirstStart);
    }

    [Fact]
    public void DeathReplaysTheTutorial()
    {
        Tutorial();
        var pc = PlayerController.playerController;
        // The captured controller compares false once it is destroyed; the loop waits for that,
        // capped at 900 frames.
        for (int i = 0; i < 900 && pc; i++) Host.Step();
        Assert.False(pc);
        Assert.Equal(6, Application.loadedLevel);
        Assert.True(GamePrefs.FirstStart);
        // The reloaded tutorial has a new controller whose player starts back near the beginning.
        Assert.True(PlayerController.playerController.GetPlayer.Location.z < 20f);
    }
}
