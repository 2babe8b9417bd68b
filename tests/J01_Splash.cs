/*
 * Drives the splash scene (level 0) on the host's stepped clock and checks its timeline at fixed
 * times. One frame in, the menu controller exists while the splash object remains; after that the
 * logo and background alphas are sampled at one-second marks. Splash registers the scenes, loads
 * level 0 and caches the two sprite renderers, so each test calls it before reading logo or bg.
 */
using UnityEngine;
using Xunit;

public class J01_Splash : GameTest
{
    SpriteRenderer logo, bg;

    void Splash()
    {
        Scenes.Register();
        Host.LoadLevel(0);
        logo = GameObject.Find("Logo").GetComponent<SpriteRenderer>();
        bg = GameObject.Find("Background").GetComponent<SpriteRenderer>();
    }

    [Fact]
    public void SplashLoadsTheMenuAdditivelyAndFadesTheLogoInAndOut()
    {
        // A fresh prefs file leaves FirstStart set, which sends the splash to level 6 (see the
        // next test), so it is cleared before loading.
        GamePrefs.FirstStart = false;
        Splash();
        Assert.Equal(0f, logo.color.a);
        Assert.Equal(Color.black, bg.color);

        Host.Step();
        Assert.NotNull(MainMenuCtrl.mainMenuCtrl);
        Assert.NotNull(GameObject.Find("Splash"));

        Host.StepSeconds(1f);
        Assert.InRange(logo.color.a, 0.45f, 0.55f);
        Host.StepSeconds(1f);
        Assert.InRange(logo.color.a, 0.97f, 1f);
        Host.StepSeconds(1f);
        Assert.InRange(logo.color.a, 0.45f, 0.55f);
        Assert.InRange(bg.color.a, 0.45f, 0.55f);
        // 1.1 s rather than 1 s leaves slack, so both alphas are at zero about 4.1 s in; the
        // loaded level is still 0.
        Host.StepSeconds(1.1f);
        Assert.Equal(0f, logo.color.a, 2);
        Assert.Equal(0f, bg.color.a, 2);
        Assert.Equal(0, Application.loadedLevel);
        Assert.NotNull(MainMenuCtrl.mainMenuCtrl);
    }

    [Fact]
    public void FirstStartLoadsTheTutorialAfterTwoSeconds()
    {
        Splash();
        // 1.9 s and then 0.2 s bracket the two-second mark: the switch to level 6 falls between
        // them and removes both the splash and the menu.
        Host.StepSeconds(1.9f);
        Assert.Equal(0, Application.loadedLevel);
        Host.StepSeconds(0.2f);
        Assert.Equal(6, Application.loadedLevel);
        Assert.Null(GameObject.Find("Splash"));
        Assert.Null(MainMenuCtrl.mainMenuCtrl);
        Assert.NotNull(GameObject.Find("Tutorial"));
    }
}
