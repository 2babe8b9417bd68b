/*
 * Tests the pause menu of a race level. The pause button or Escape sets Time.timeScale to 0, and
 * the menu's first child RawImage shows a captured background from the next frame on. Resume,
 * Restart, Menu or a second Escape put time back to 1. The last test enters the race through level
 * 1 and checks that the music and sound buttons toggle their managers and save 0 to PlayerPrefs
 * when switched off.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J15_Pause : GameTest
{
    /// <summary>
    /// Relies on the background image being the first child of PauseMenu.
    /// </summary>
    static RawImage Blur() { return GameObject.Find("PauseMenu").transform.GetChild(0).GetComponent<RawImage>(); }

    static void Race()
    {
        Scenes.Register();
        Host.LoadLevel(2);
        Host.Step();
    }

    [Fact]
    public void PauseStopsTimeOverACapturedBackgroundAndResumeRestoresIt()
    {
        Race();
        Host.Click("PauseButton");
        Assert.Equal(0f, Time.timeScale);
        var blur = Blur();
        Assert.False(blur.enabled);
        // The capture lands a frame after pausing, so the image is disabled right after the click
        // and enabled with a texture after one step.
        Host.Step();
        Assert.True(blur.enabled);
        Assert.NotNull(blur.texture);
        var first = blur.texture;
        // Calling InitWindow again replaces the captured texture; Unity's == then reports the
        // earlier one as null.
        GameObject.Find("PauseMenu").GetComponent<PauseMenuUI>().InitWindow();
        Host.Step();
        Assert.True(first == null && blur.texture != null);

        Host.Click("ResumeButton");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("PauseMenu"));
        Assert.False(blur.enabled);
    }

    [Fact]
    public void EscapePausesAndEscapeAgainLoadsTheMainMenu()
    {
        Race();
        // With the HUD's endMenu cleared, the second Escape loads level 1 at normal time.
        Host.SetField(GameObject.Find("HUD").GetComponent<PlayerUIController>(), "endMenu", null);
        Host.TapKey(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(GameObject.Find("PauseMenu"));
        Host.TapKey(KeyCode.Escape);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData("RestartButton", 2)]
    [InlineData("MenuButton", 1)]
    public void PauseMenuButtonsLoadTheirLevelAtNormalTime(string button, int level)
    {
        Race();
        var pc = PlayerController.playerController;
        Host.Click("PauseButton");
        Host.Click(button);
        Host.Step();
        Assert.Equal(level, Application.loadedLevel);
        Assert.Equal(1f, Time.timeScale);
        // Assert.False uses the Unity object's implicit bool, which is false once the level load
        // has destroyed the old controller.
        Assert.False(pc);
    }

    [Fact]
    public void MusicAndSoundButtonsToggleAndSave()
    {
        Scenes.Register();
        Host.LoadLevel(1);
        World.world.LoadLevel(2);
        Host.Step(2);
        Host.Click("PauseButton");
        // Both start off: the first click on each button turns it on, and the second turns it off
        // and saves 0.
        Host.Click("MusicButton");
        Assert.True(MusicController.musicController.GetComponent<AudioSource>().isPlaying);
        Host.Click("SoundButton");
        Assert.True(SoundsManager.soundsManager.IsSoundEnabled);
        Host.Click("MusicButton");
        Host.Click("SoundButton");
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.False(SoundsManager.soundsManager.IsSoundEnabled);
    }
}
