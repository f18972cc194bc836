// Stand-in of the social platform's leaderboard service behind Unity's Social API, which can't be
// had here: it keeps the reported scores of each board in memory, answers the report's callback,
// and prints every board's scores, best first, when the leaderboard view is opened.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public static class Leaderboards
    {
        public static readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!Leaderboards.scores.ContainsKey(board)) Leaderboards.scores[board] = new List<long>();
            Leaderboards.scores[board].Add(score);
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            if (Leaderboards.scores.Count == 0) Console.WriteLine("leaderboard: no scores yet");
            foreach (var board in Leaderboards.scores)
            {
                Console.WriteLine("leaderboard " + board.Key + ": " + string.Join(", ", board.Value.OrderByDescending(s => s)));
            }
        }
    }
}
