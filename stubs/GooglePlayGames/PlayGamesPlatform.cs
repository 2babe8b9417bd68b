// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): plain, written from the game's calls; no
// plugin code and no network. A local player signs in at once; reported scores stay in memory per leaderboard id,
// best first; ShowLeaderboardUI prints the board to standard output.
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        static PlayGamesPlatform instance;

        static PlayGamesPlatform()
        {
            // Host.Reset forgets the platform: the next one has a signed-out player and no scores.
            Host.resetHooks.Add(() => instance = null);
        }

        PlayGamesPlatform() : base(new LocalUser("player-1", "Play Games Player")) { }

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
