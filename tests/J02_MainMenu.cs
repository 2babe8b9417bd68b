/*
 * Loads the main menu scene (level 1) and presses its buttons through Host.Click, checking the
 * move to the race, the escape-key panel switch and the reset of saved prefs.
 */
using UnityEngine;
using Xunit;

public class J02_MainMenu : GameTest
{
    [Fact]
    public void PlayLoadsTheRaceThroughWorld()
    {
        Scenes.Register();
        Host.LoadLevel(1);
        int exits = 0;
        World.onLevelExit = () => exits++;
        // Time is frozen first, so the later assertion shows that Play restores timeScale to 1.
        Time.timeScale = 0f;
        Host.Click("PlayButton");
        Assert.Equal(1, exits);
        Assert.Equal(1f, Time.timeScale);
        // The exit listener has already run during the click; the new level only shows after a
        // further frame.
        Host.Step();
        Assert.Equal(2, Application.loadedLevel);
        Assert.NotNull(PlayerController.playerController);
        Assert.Null(MainMenuCtrl.mainMenuCtrl);
    }

    [Fact]
    public void EscapeOnReleaseShowsTheMainPanelAgain()
    {
        Scenes.Register();
        Host.LoadLevel(1);
        Host.Click("StagesButton");
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.NotNull(GameObject.Find("StagesPanel"));
        // The stages panel is still there after the press frame; only the release brings back the
        // main panel.
        Host.ReleaseKey(KeyCode.Escape);
        Host.Step();
        Assert.Null(GameObject.Find("StagesPanel"));
        Assert.NotNull(GameObject.Find("MainMenuPanel"));
    }

    [Fact]
    public void ResetClearsWhatWasSaved()
    {
        Scenes.Register();
        Host.LoadLevel(1);
        GamePrefs.SetScore(120);
        GamePrefs.FirstStart = false;
        GamePrefs.SetPlayerMoney(500);
        Host.Click("SettingsButton");
        Host.Click("ResetButton");
        Assert.Equal(0, GamePrefs.GetScore());
        Assert.True(GamePrefs.FirstStart);
        Assert.Equal(0, GamePrefs.GetPlayerMoney());
    }
}
