// Stand-in for the AMPWF multiplayer game server: keeps in memory the battles and the scores it
// was sent, and answers the client's requests (battles, rankings, matches) from them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AMPWF
{
    public static class MultiplayerServer
    {
        static readonly List<Battle> battles = new List<Battle>();
        static readonly List<Ranking> scores = new List<Ranking>();
        static int lastBattleId;

        /// <summary>
        /// The run is ranked in its category; a battle's run completes the player's open battle there.
        /// </summary>
        public static void ReportScore(string category, float score, string scoreText, string primaryData, byte[] additionalData, bool battleRun)
        {
            Debug.Log("MultiplayerServer: score " + score + " (" + scoreText + ") in " + category);
            scores.Add(new Ranking { name = PlayerProfile.playerName, country = PlayerProfile.country, category = category, score = score, scoreText = scoreText, primaryData = primaryData, additionalData = additionalData });
            var battle = battles.FirstOrDefault(b => b.category == category && b.playerScore == null);
            if (battle != null && battleRun)
            {
                battle.playerScore = score;
                battle.playerScoreText = scoreText;
            }
        }

        public static Battle[] GetBattles()
        {
            return battles.ToArray();
        }

        /// <summary>
        /// Against a random run of the category (of any, without one), or waiting for an opponent.
        /// </summary>
        public static Battle PlayRandomBattle(string category)
        {
            var runs = scores.Where(s => category == null || s.category == category).ToArray();
            if (category == null && runs.Length == 0)
            {
                return null;
            }
            var opponent = runs.Length > 0 ? runs[Random.Range(0, runs.Length)] : null;
            var battle = new Battle { id = ++lastBattleId, category = category ?? opponent.category, opponent = opponent };
            battles.Add(battle);
            return battle;
        }

        /// <summary>
        /// Host action `ranking end`: ends the ranking week; the player's place in each category's top
        /// three wins 300, 200 or 100 coins; the rankings start again empty.
        /// </summary>
        public static void EndRanking()
        {
            var rewards = scores.Select(s => s.category).Distinct()
                .Select(c => new Reward { category = c, place = GetHighscores(c, null).First(r => r.name == PlayerProfile.playerName).position })
                .Where(r => r.place <= 3).ToList();
            rewards.ForEach(r => r.amount = new[] { 300, 200, 100 }[r.place - 1]);
            scores.Clear();
            AMPWFHandler.OnRankingReset(rewards);
        }

        public static void CancelBattle(int id)
        {
            battles.RemoveAll(b => b.id == id);
        }

        public static Ranking[] GetHighscores(string category, string country)
        {
            return scores.Where(s => s.category == category && (country == null || s.country == country)).OrderByDescending(s => s.score)
                .Select((s, i) => new Ranking { position = i + 1, name = s.name, country = s.country, category = category, score = s.score, scoreText = s.scoreText }).ToArray();
        }
    }
}
