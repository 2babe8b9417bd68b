/*
 * Checks the base window's open, close and Escape handling, the loading icon's pulse, and the
 * message window's shared instance and argument checks. Window builds an inactive window with its
 * Escape setting. For a message window it also sets the text field the window writes to.
 * InitWindow opens a window and Close hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J27_Windows : GameTest
{
    static T Window<T>(bool useEsc) where T : UIWindow
    {
        T window = null;
        Host.Build(() =>
        {
            var go = new GameObject("Window");
            window = go.AddComponent<T>();
            // False stops Escape from closing the window.
            Host.SetField(window, "_use_esc", useEsc);
            if (typeof(T) == typeof(UIMessageWindow))
                Host.SetField(window, "message_text", new GameObject("Message").AddComponent<Text>());
            go.SetActive(false);
        });
        return window;
    }

    [Fact]
    public void WindowOpensClosesAndEscapeClosesItAndTheLoadingIconPulses()
    {
        var window = Window<UIWindow>(true);
        window.InitWindow();
        Assert.True(window.gameObject.activeSelf);
        window.Close();
        Assert.False(window.gameObject.activeSelf);
        window.InitWindow();
        Host.TapKey(KeyCode.Escape);
        Assert.False(window.gameObject.activeSelf);

        Image icon = null;
        GameRealtimeLogs logs = null;
        Host.Build(() =>
        {
            icon = new GameObject("LoadingIcon").AddComponent<Image>();
            logs = new GameObject("Logs").AddComponent<GameRealtimeLogs>();
            // The icon carries the opacity component that the logs show and hide, and it starts
            // inactive.
            Host.SetField(logs, "loadingImage", icon.gameObject.AddComponent<UIImageOpacityFrequency>());
            icon.gameObject.SetActive(false);
        });
        logs.ShowLoadingIcon(true);
        Host.Step();
        // The alpha must differ between two frames, showing that the icon is animating.
        float a = icon.color.a;
        Host.Step();
        Assert.True(icon.gameObject.activeInHierarchy);
        Assert.NotEqual(a, icon.color.a);
        logs.ShowLoadingIcon(false);
        Assert.False(icon.gameObject.activeInHierarchy);
    }

    [Fact]
    public void EscapeClosesOnReleaseAndOnlyWhenAllowed()
    {
        var window = Window<UIWindow>(true);
        window.InitWindow();
        // Holding Escape down for a frame leaves the window open; it closes only once the key is
        // released.
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.True(window.gameObject.activeSelf);
        Host.ReleaseKey(KeyCode.Escape);
        Host.Step();
        Assert.False(window.gameObject.activeSelf);

        var kept = Window<UIWindow>(false);
        kept.InitWindow();
        Host.TapKey(KeyCode.Escape);
        Assert.True(kept.gameObject.activeSelf);
    }

    [Fact]
    public void MessageWindowShowsTheMessageAndIsTheSharedOneOnlyWhileOpen()
    {
        var window = Window<UIMessageWindow>(false);
        window.InitWindow(new UIMessageWindow.MessageWindowArgs("NO INTERNET CONNECTION"));
        Assert.Equal("NO INTERNET CONNECTION", ((Text)Host.GetField(window, "message_text")).text);
        // The static points at this window only while it is open and is cleared on close.
        Assert.Same(window, UIMessageWindow.uiMessageWindow);
        window.Close();
        Assert.Null(UIMessageWindow.uiMessageWindow);
    }

    [Fact]
    public void MessageWindowGivenWrongArgsThrows()
    {
        var window = Window<UIMessageWindow>(false);
        // Both a plain WindowArgs and null make InitWindow throw NullReferenceException instead of
        // showing a message.
        Assert.Throws<System.NullReferenceException>(() => window.InitWindow(new UIWindow.WindowArgs()));
        Assert.Throws<System.NullReferenceException>(() => window.InitWindow(null));
    }
}
