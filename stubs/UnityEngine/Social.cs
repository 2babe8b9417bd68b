// Stand-in for the Unity engine (UnityEngine.Social and UnityEngine.SocialPlatforms: ISocialPlatform, IUserProfile,
// ILocalUser, ILeaderboard, IScore, the default Local platform): plain, written from the game's calls; no engine code.
// The default platform signs in a local player and keeps reported scores in memory per leaderboard id, best first.
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
    /// <summary>The game's door to the active social platform.</summary>
    public static class Social
    {
        static ISocialPlatform active;

        static Social()
        {
            // Host.Reset puts the default platform back (and with it a signed-out player, no scores).
            Host.resetHooks.Add(() => active = null);
        }

        /// <summary>The platform in use; the local one until another is set.</summary>
        public static ISocialPlatform Active
        {
            get
            {
                if (active == null) active = new Local();
                return active;
            }
            set { active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, System.Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void LoadScores(string leaderboardID, System.Action<IScore[]> callback)
        {
            Active.LoadScores(leaderboardID, callback);
        }

        public static ILeaderboard CreateLeaderboard()
        {
            return Active.CreateLeaderboard();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, System.Action<bool> callback);
        void LoadScores(string leaderboardID, System.Action<IScore[]> callback);
        ILeaderboard CreateLeaderboard();
        void LoadScores(ILeaderboard board, System.Action<bool> callback);
    }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(System.Action<bool> callback);
        bool authenticated { get; }
        bool underage { get; }
    }

    public interface IScore
    {
        string leaderboardID { get; set; }
        long value { get; set; }
        string formattedValue { get; }
        string userID { get; }
        System.DateTime date { get; }
        int rank { get; }
        void ReportScore(System.Action<bool> callback);
    }

    public interface ILeaderboard
    {
        string id { get; set; }
        string title { get; }
        bool loading { get; }
        IScore localUserScore { get; }
        IScore[] scores { get; }
        void LoadScores(System.Action<bool> callback);
    }

    /// <summary>The default platform: one local player who signs in at once, and scores in memory.</summary>
    public class Local : ISocialPlatform
    {
        internal readonly LocalUser user;
        internal readonly ScoreBook book = new ScoreBook();

        public Local() : this(new LocalUser("0", "Local Player")) { }

        internal Local(LocalUser user)
        {
            this.user = user;
        }

        public ILocalUser localUser { get { return user; } }

        /// <summary>Fails (false) when the player has not signed in.</summary>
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
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class UserProfile : IUserProfile
    {
        public UserProfile(string id, string userName)
        {
            this.id = id;
            this.userName = userName;
        }

        public string userName { get; private set; }
        public string id { get; private set; }

        public override string ToString() { return userName + " (" + id + ")"; }
    }

    /// <summary>A local player: Authenticate always succeeds, no network involved.</summary>
    public class LocalUser : UserProfile, ILocalUser
    {
        public LocalUser(string id, string userName) : base(id, userName) { }

        public bool authenticated { get; private set; }
        public bool underage { get { return false; } }

        public void Authenticate(System.Action<bool> callback)
        {
            authenticated = true;
            if (callback != null) callback(true);
        }
    }

    public class Score : IScore
    {
        readonly ISocialPlatform platform;

        public Score(ISocialPlatform platform, string leaderboardID, long value, string userID, System.DateTime date, int rank)
        {
            this.platform = platform;
            this.leaderboardID = leaderboardID;
            this.value = value;
            this.userID = userID;
            this.date = date;
            this.rank = rank;
        }

        public string leaderboardID { get; set; }
        public long value { get; set; }
        public string formattedValue { get { return value.ToString(System.Globalization.CultureInfo.InvariantCulture); } }
        public string userID { get; private set; }
        public System.DateTime date { get; private set; }

        /// <summary>1 for the best score of its board.</summary>
        public int rank { get; private set; }

        public void ReportScore(System.Action<bool> callback)
        {
            if (platform != null) platform.ReportScore(value, leaderboardID, callback);
            else if (callback != null) callback(false);
        }

        public override string ToString()
        {
            return "Rank: '" + rank + "' Value: '" + formattedValue + "' Player: '" + userID + "' Leaderboard: '" + leaderboardID + "'";
        }
    }

    /// <summary>A board to load from its platform; its scores come best first.</summary>
    public class Leaderboard : ILeaderboard
    {
        readonly ISocialPlatform platform;
        IScore[] loaded = new IScore[0];
        IScore mine;

        public Leaderboard(ISocialPlatform platform)
        {
            this.platform = platform;
            id = "";
        }

        public string id { get; set; }
        public string title { get { return id; } }
        public bool loading { get { return false; } }
        public IScore localUserScore { get { return mine; } }
        public IScore[] scores { get { return (IScore[])loaded.Clone(); } }

        public void LoadScores(System.Action<bool> callback)
        {
            if (platform != null) platform.LoadScores(this, callback);
            else if (callback != null) callback(false);
        }

        /// <summary>Filled by the platform: the loaded scores and the local user's best among them.</summary>
        internal void SetScores(IScore[] scores, string localUserID)
        {
            loaded = scores ?? new IScore[0];
            mine = null;
            foreach (IScore s in loaded)
                if (s.userID == localUserID)
                {
                    mine = s;
                    break;
                }
        }
    }

    /// <summary>Reported scores per leaderboard id, kept in memory (shared by the stand-in platforms).</summary>
    internal class ScoreBook
    {
        class Entry
        {
            public long value;
            public string userID;
            public System.DateTime date;
            public long order;
        }

        readonly Dictionary<string, List<Entry>> boards = new Dictionary<string, List<Entry>>();
        long reported;

        public void Add(string leaderboardID, long value, string userID)
        {
            List<Entry> list;
            if (!boards.TryGetValue(leaderboardID, out list))
            {
                list = new List<Entry>();
                boards[leaderboardID] = list;
            }
            list.Add(new Entry { value = value, userID = userID, date = System.DateTime.Now, order = reported++ });
            // Best (highest) first; equal values keep the order they were reported in.
            list.Sort((a, b) => a.value != b.value ? b.value.CompareTo(a.value) : a.order.CompareTo(b.order));
        }

        /// <summary>The board's scores, best first, ranked from 1; none for an unknown board.</summary>
        public IScore[] Get(string leaderboardID, ISocialPlatform platform)
        {
            List<Entry> list;
            if (leaderboardID == null || !boards.TryGetValue(leaderboardID, out list)) return new IScore[0];
            var scores = new IScore[list.Count];
            for (int i = 0; i < list.Count; i++)
                scores[i] = new Score(platform, leaderboardID, list[i].value, list[i].userID, list[i].date, i + 1);
            return scores;
        }
    }
}
