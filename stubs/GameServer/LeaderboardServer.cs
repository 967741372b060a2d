// Stand-in for the game's leaderboard server: in-process, it keeps the users and scores posted to it and answers WWW requests from them.
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Auth;
using Newtonsoft.Json;
using UnityEngine;

namespace GameServer
{
    public static class LeaderboardServer
    {
        private const string Address = "https://api.game-server.example/api/";

        private static readonly (string text, string error) NotFound = (null, "404 Not Found");

        private sealed class Score
        {
            public string User;
            public int GigId;
            public int ClubId;
            public int Value;
            public int Difficulty;
            public int Stars;
        }

        // user id -> nick
        private static readonly Dictionary<string, string> s_nicks = new Dictionary<string, string>();

        // each user's best score per gig and club, in the order first posted
        private static readonly List<Score> s_scores = new List<Score>();

        /// <summary>
        /// Starts the server empty and makes WWW send it the requests for the game's server address; any other
        /// address fails as on a closed network.
        /// </summary>
        public static void Install()
        {
            s_nicks.Clear();
            s_scores.Clear();
            WWW.Server = Handle;
        }

        private static (string text, string error) Handle(string url, Dictionary<string, string> headers, string body)
        {
            if (!url.StartsWith(Address, StringComparison.Ordinal))
            {
                return (null, "Cannot resolve destination host");
            }

            string[] pathAndQuery = url.Substring(Address.Length).Split('?');
            string token = "";
            if (pathAndQuery.Length > 1)
            {
                foreach (string pair in pathAndQuery[1].Split('&'))
                {
                    if (pair.StartsWith("token=", StringComparison.Ordinal))
                    {
                        token = Uri.UnescapeDataString(pair.Substring("token=".Length));
                    }
                }
            }

            string user;
            if (!FirebaseAuth.IssuedTokens.TryGetValue(token, out user))
            {
                return (null, "401 Unauthorized");
            }
            return Answer(user, pathAndQuery[0].Split('/'));
        }

        private static (string text, string error) Answer(string user, string[] path)
        {
            if (path[0] == "updateUser" && path.Length == 2)
            {
                s_nicks[user] = Uri.UnescapeDataString(path[1]);
                return (JsonConvert.SerializeObject(new { nick = s_nicks[user] }), null);
            }

            var n = new int[path.Length - 1];
            for (int i = 0; i < n.Length; i++)
            {
                if (!int.TryParse(path[i + 1], out n[i]))
                {
                    return NotFound;
                }
            }

            if (path[0] == "getLeaderboard" && n.Length == 3)
            {
                // gigId, clubId, size: a bare array, best first
                return (JsonConvert.SerializeObject(Board(n[0], n[1]).Take(n[2]).Select(Unit)), null);
            }
            if (path[0] == "getRanking" && n.Length == 3)
            {
                // score, gigId, clubId
                return (JsonConvert.SerializeObject(new { ranking = Above(user, n[1], n[2], n[0]).Count + 1 }), null);
            }
            if (path[0] == "getRivals" && n.Length == 5)
            {
                // gigId, clubId, score, above, below: the nearest others above and below, each list best first
                List<Score> higher = Above(user, n[0], n[1], n[2]);
                IEnumerable<Score> lower = Board(n[0], n[1]).Where(s => s.User != user && s.Value <= n[2]);
                return (JsonConvert.SerializeObject(new
                {
                    ranking = higher.Count + 1,
                    higher = higher.Skip(Math.Max(0, higher.Count - n[3])).Select(Unit),
                    lower = lower.Take(n[4]).Select(Unit)
                }), null);
            }
            if (path[0] == "postScore" && n.Length == 5)
            {
                // score, gigId, clubId, difficulty, stars: kept when it is the user's best for the gig
                Score score = s_scores.FirstOrDefault(s => s.User == user && s.GigId == n[1] && s.ClubId == n[2]);
                if (score == null)
                {
                    score = new Score { User = user, GigId = n[1], ClubId = n[2], Value = int.MinValue };
                    s_scores.Add(score);
                }
                if (n[0] >= score.Value)
                {
                    score.Value = n[0];
                    score.Difficulty = n[3];
                    score.Stars = n[4];
                }
                return (JsonConvert.SerializeObject(Unit(score)), null);
            }
            return NotFound;
        }

        private static IEnumerable<Score> Board(int gigId, int clubId)
        {
            return s_scores.Where(s => s.GigId == gigId && s.ClubId == clubId).OrderByDescending(s => s.Value);
        }

        // other users' scores for the gig higher than the given one, best first
        private static List<Score> Above(string user, int gigId, int clubId, int value)
        {
            return Board(gigId, clubId).Where(s => s.User != user && s.Value > value).ToList();
        }

        private static object Unit(Score score)
        {
            string nick;
            s_nicks.TryGetValue(score.User, out nick);
            return new
            {
                smileys = score.Stars,
                score = score.Value,
                difficulty = score.Difficulty,
                club_id = score.ClubId,
                gig_id = score.GigId,
                player = new { nick = nick ?? "" }
            };
        }
    }
}
