/*
 * Checks that scores uploaded while signed in reach the leaderboard the end menu prints and the
 * on-screen board lists, and that uploads made while signed out are dropped. The constructor gives
 * each test a fresh SocialWorld, and the explicit Dispose clears that static before running the
 * base cleanup. Printed swaps Console output for a buffer and restores it even on failure, so
 * printed leaderboard text can be asserted.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

public class J23_Social : GameTest, System.IDisposable
{
    public J23_Social()
    {
        SocialWorld.socialWorld = ScriptableObject.CreateInstance<SocialWorld>();
        SocialWorld.socialWorld.Init();
    }

    void System.IDisposable.Dispose()
    {
        SocialWorld.socialWorld = null;
        Dispose();
    }

    static string Printed(System.Action action)
    {
        var old = System.Console.Out;
        var output = new StringWriter();
        System.Console.SetOut(output);
        try { action(); }
        finally { System.Console.SetOut(old); }
        return output.ToString();
    }

    static Text[] Board()
    {
        // There are three text slots, so the board lists at most three ranks.
        var texts = new Text[3];
        Host.Build(() =>
        {
            var board = new GameObject("Leaderboard").AddComponent<UILeaderBoard>();
            for (int i = 0; i < texts.Length; i++) texts[i] = new GameObject("Score" + i).AddComponent<Text>();
            Host.SetField(board, "highestScores", texts);
            Host.SetField(board, "messageField", new GameObject("Message").AddComponent<Text>());
        });
        return texts;
    }

    static IScore[] Scores()
    {
        IScore[] scores = null;
        // The scores come from the callback, so these assertions depend on it having run before
        // LoadScores returns.
        Social.LoadScores(SocialWorld.scoreLeaderboardID, s => scores = s);
        return scores;
    }

    [Fact]
    public void SignedInScoresLandOnTheBoardThatTheEndMenuAndLeaderboardShow()
    {
        SocialWorld.Authenticate();
        Assert.True(SocialWorld.IsUserAuthenticated());

        SocialWorld.UploadScore(120);
        SocialWorld.UploadScore(80);
        Assert.Equal(new long[] { 120, 80 }, System.Array.ConvertAll(Scores(), s => s.value));

        var endMenu = new GameObject("EndMenu").AddComponent<EndMenuUI>();
        string shown = Printed(endMenu.OnLeaderboard);
        Assert.Contains(SocialWorld.scoreLeaderboardID, shown);
        // The 120 entry must be printed at or before the 80 entry, so higher scores come first.
        Assert.InRange(shown.IndexOf(" 120"), 0, shown.IndexOf(" 80"));

        var texts = Board();
        Assert.Equal("1 : 120", texts[0].text);
        Assert.Equal("2 : 80", texts[1].text);
        // A rank with no score is shown as its number and a dot only.
        Assert.Equal("3.", texts[2].text);
    }

    [Fact]
    public void SignedOutScoresAreDroppedAndOpeningTheBoardSignsInFirst()
    {
        SocialWorld.UploadScore(50);
        var endMenu = new GameObject("EndMenu").AddComponent<EndMenuUI>();
        // Opening the leaderboard while signed out prints nothing, but it signs the user in.
        Assert.Equal("", Printed(endMenu.OnLeaderboard));
        Assert.True(SocialWorld.IsUserAuthenticated());
        Assert.Empty(Scores());
    }

    [Fact]
    public void AnEmptyLeaderboardListsOnlyRanks()
    {
        SocialWorld.Authenticate();
        var texts = Board();
        Assert.Equal(new[] { "1.", "2.", "3." }, System.Array.ConvertAll(texts, t => t.text));
    }
}
