// Stand-ins for the services that Unity reaches: Game Center through Social (sign-in and leaderboards) and
// Unity Ads (Advertisement). Nothing is sent anywhere: one local player signs in, the scores are kept while
// the program runs, and what would be shown is printed.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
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

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        class Score : IScore
        {
            public long value { get; set; }
        }

        static LocalUser s_local_user = new LocalUser();
        static readonly Dictionary<string, long> s_scores = new Dictionary<string, long>();

        public static ILocalUser localUser { get { return s_local_user; } }

        internal static void Reset()
        {
            s_local_user = new LocalUser();
            s_scores.Clear();
        }

        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            callback(s_scores.TryGetValue(leaderboardID, out long value) ? new IScore[] { new Score { value = value } } : new IScore[0]);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (s_local_user.authenticated)
            {
                s_scores[board] = score;
                Console.WriteLine("[leaderboard] reported " + score + " to " + board);
            }
            callback(s_local_user.authenticated);
        }

        public static void ShowLeaderboardUI()
        {
            if (s_scores.Count == 0)
                Console.WriteLine("[leaderboard] no scores");
            foreach (KeyValuePair<string, long> board in s_scores)
                Console.WriteLine("[leaderboard] " + board.Key + ": local player " + board.Value);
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
