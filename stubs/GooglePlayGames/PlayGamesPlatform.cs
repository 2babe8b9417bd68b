// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): plain, written from the game's calls; no
// plugin code and no network. A local player signs in at once; reported scores stay in memory per leaderboard id,
// best first; ShowLeaderboardUI prints the board to standard output.
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        readonly LocalUser user = new LocalUser("player-1", "Play Games Player");
        readonly ScoreBook book = new ScoreBook();

        static PlayGamesPlatform()
        {
            // Host.Reset forgets the platform: the next one has a signed-out player and no scores.
            Host.resetHooks.Add(() => instance = null);
        }

        PlayGamesPlatform() { }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null) instance = new PlayGamesPlatform();
                return instance;
            }
        }

        /// <summary>Makes the platform Social.Active and returns it.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        /// <summary>Fails (false) when the player has not signed in or the board id is empty.</summary>
        public void ReportScore(long score, string board, System.Action<bool> callback)
        {
            bool ok = user.authenticated && !string.IsNullOrEmpty(board);
            if (ok) book.Add(board, score, user.id);
            if (callback != null) callback(ok);
        }

        /// <summary>The board's scores, best first (none when the player has not signed in).</summary>
        public void LoadScores(string leaderboardID, System.Action<IScore[]> callback)
        {
            IScore[] scores = user.authenticated ? book.Get(leaderboardID, this) : new IScore[0];
            if (callback != null) callback(scores);
        }

        public ILeaderboard CreateLeaderboard()
        {
            return new Leaderboard(this);
        }

        public void LoadScores(ILeaderboard board, System.Action<bool> callback)
        {
            var own = board as Leaderboard;
            bool ok = own != null && user.authenticated;
            if (own != null) own.SetScores(ok ? book.Get(own.id, this) : new IScore[0], user.id);
            if (callback != null) callback(ok);
        }

        /// <summary>Prints the board with its scores, best first.</summary>
        public void ShowLeaderboardUI(string leaderboardId)
        {
            if (!user.authenticated)
            {
                System.Console.WriteLine("[Play Games] Leaderboard " + leaderboardId + " not shown: the player has not signed in");
                return;
            }
            IScore[] scores = book.Get(leaderboardId, this);
            System.Console.WriteLine("[Play Games] Leaderboard " + leaderboardId + " (" + scores.Length + (scores.Length == 1 ? " score)" : " scores)"));
            foreach (IScore s in scores)
            {
                string player = s.userID == user.id ? user.userName : s.userID;
                System.Console.WriteLine("  " + s.rank + ". " + player + "  " + s.formattedValue);
            }
        }
    }
}
