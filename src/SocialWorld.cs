/*
 * Wraps Unity's Social API, backed by Google Play Games once Init activates it, behind static
 * helpers for sign-in, score upload and the leaderboard. Authenticate reports its outcome through
 * three static callbacks. UploadScore and OpenGameCenter both need a signed-in user, and the
 * leaderboard object is created and loaded lazily on first access. Results of every asynchronous
 * call are logged.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class SocialWorld : ScriptableObject {

    public const string scoreLeaderboardID = "LEADERBOARD_ID_PLACEHOLDER";

    public static SocialWorld socialWorld;

    #region [Delegates]
    /// <summary>
    /// Callbacks start as empty lambdas, so invoking them does nothing until listeners are
    /// attached. The null checks matter only if one is set to null.
    /// </summary>
    public static System.Action onAuthenticationStart = () => { };
    public static System.Action onAuthenticationFailed = () => { };
    public static System.Action onAuthenticationSucceeded = () => { };
    #endregion

    private static ILeaderboard scoreLeaderboard;

    public static ILeaderboard ScoreLeaderboard
    {
        get
        {
            // The first read creates the leaderboard and starts loading its scores. Later reads
            // return the same object, possibly before its scores arrive.
            if (scoreLeaderboard == null) scoreLeaderboard = CreateAndLoadScoreLeaderboard();

            return scoreLeaderboard;
        }
    }


    public void Init()
    {
        DontDestroyOnLoad(this);

        PlayGamesPlatform.Activate();
    }

    #region [Authentication]

    public static void Authenticate()
    {
        Social.localUser.Authenticate((bool AuthenticateSuccess) =>
        {
            // This fires only inside the result callback, so listeners get start and the outcome
            // back to back, not when sign-in begins.
            if (onAuthenticationStart != null) onAuthenticationStart();

            if (AuthenticateSuccess)
            {
                Debug.Log("Authentication" + " successful");
                string userInfo = "Username: " + Social.localUser.userName + "\nUser ID: " + Social.localUser.id + "\nIsUnderage" + Social.localUser.underage;
                Debug.Log(userInfo);

                if (onAuthenticationSucceeded != null) onAuthenticationSucceeded();
            }
            else
            {
                if (onAuthenticationFailed != null) onAuthenticationFailed();
                Debug.Log("Authentication" + " failed");
            }

        });
    }

    static bool AuthenticateSuccess(bool success)
    {
        return success;
    }

    #endregion

    #region [Score report]

    public static bool IsUserAuthenticated()
    {
        return Social.Active.localUser.authenticated;
    }

    public static void UploadScore(int score)
    {
        // Signed-out users are skipped silently, with nothing logged.
        if (!IsUserAuthenticated()) return;

        try
        {
            Social.ReportScore(score, scoreLeaderboardID, (bool ScoreUploadSuccess) =>
            {
                if (ScoreUploadSuccess)
                {
                    Debug.Log("Score report" + " succeed");
                    string userInfo = "New Score: " + score.ToString() + "\nLeaderboard: " + scoreLeaderboardID;
                    Debug.Log(userInfo);
                }
                else
                {
                    Debug.Log("Score report" + " failed");
                }

            });
        }
        catch (System.Exception e)
        {
            Debug.Log("UNITY/SOCIAL" + e.ToString());
        }
    }

    static bool ScoreUploadSuccess(bool success)
    {
        return success;
    }

    public static ILeaderboard CreateAndLoadScoreLeaderboard()
    {
        ILeaderboard leaderboard = Social.CreateLeaderboard();
        leaderboard.id = scoreLeaderboardID;

        // Loading is asynchronous, so the leaderboard is returned before its scores are filled;
        // the callback logs the count and each score.
        leaderboard.LoadScores((bool DidLoadScoreLeaderboardScore) =>
        {
            if (DidLoadScoreLeaderboardScore)
            {
                Debug.Log("Received" + " " + leaderboard.scores.Length + " scores" + ": ");
                foreach (var score in leaderboard.scores)
                    Debug.Log(score);
            }
            else
                Debug.Log("Cannot load scores");
        });

        return leaderboard;
    }

    public static void UpdateScoreLeaderboard()
    {
    }

    static bool DidLoadScoreLeaderboardScore(bool success)
    {
        return success;
    }

    #endregion

    public static void OpenGameCenter()
    {
        if(!IsUserAuthenticated())
        {
            // Unauthenticated calls only start sign-in and return, so the caller must open the UI
            // again after it succeeds.
            Authenticate();
            return;
        }

        // The cast throws if Social.Active isn't the Play Games platform, for example before Init
        // runs, and that exception is logged here.
        try
        {
            ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI(scoreLeaderboardID);
        }
        catch (System.Exception e)
        {
            Debug.Log("UNITY/GOOGLEPLAY " + e.Message);
        }
    }

}
