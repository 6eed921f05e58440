// Stand-ins for the services that Unity reaches: Game Center through Social (sign-in and leaderboards) and
// Unity Ads (Advertisement). Nothing is sent anywhere: one local player signs in, the scores are kept while
// the program runs (other players' only where a test posts them, through UnityEngine.StandIn.GameCenter), and
// what would be shown is printed.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated;

            public string id { get { return "local"; } }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                // Sign-in here always succeeds, and at once. With Game Center it can fail, and the
                // answer comes later.
                callback(true);
            }
        }

        class Score : IScore
        {
            public string userID { get; set; }
            public long value { get; set; }
        }

        static LocalUser s_local_user = new LocalUser();
        // Each leaderboard's best score of each player, by the player's id.
        static readonly Dictionary<string, Dictionary<string, long>> s_scores = new Dictionary<string, Dictionary<string, long>>();

        public static ILocalUser localUser { get { return s_local_user; } }

        internal static void Reset()
        {
            s_local_user = new LocalUser();
            s_scores.Clear();
        }

        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            List<IScore> scores = new List<IScore>();
            if (s_scores.TryGetValue(leaderboardID, out Dictionary<string, long> board))
                foreach (KeyValuePair<string, long> score in board)
                    scores.Add(new Score { userID = score.Key, value = score.Value });
            callback(scores.ToArray());
        }

        internal static void Post(string board, string userID, long score)
        {
            if (!s_scores.ContainsKey(board))
                s_scores[board] = new Dictionary<string, long>();
            // This overwrites a player's score even with a lower one, whereas Game Center keeps
            // each player's best.
            s_scores[board][userID] = score;
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (s_local_user.authenticated)
            {
                Post(board, s_local_user.id, score);
                Console.WriteLine("[leaderboard] reported " + score + " to " + board);
            }
            callback(s_local_user.authenticated);
        }

        public static void ShowLeaderboardUI()
        {
            if (s_scores.Count == 0)
                Console.WriteLine("[leaderboard] no scores");
            foreach (KeyValuePair<string, Dictionary<string, long>> board in s_scores)
                foreach (KeyValuePair<string, long> score in board.Value)
                    Console.WriteLine("[leaderboard] " + board.Key + ": " + (score.Key == s_local_user.id ? "local player" : score.Key) + " " + score.Value);
        }
    }
}

namespace UnityEngine.StandIn
{
    // The scores of other players that Game Center would hold; only a test posts them.
    public static class GameCenter
    {
        public static void PostScore(string board, string userID, long score)
        {
            Social.Post(board, userID, score);
        }
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Show()
        {
            Console.WriteLine("[ads] interstitial ad shown");
        }
    }
}
