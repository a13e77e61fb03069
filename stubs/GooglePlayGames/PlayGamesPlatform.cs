// Stand-in for the Google Play Games plug-in's PlayGamesPlatform: Activate makes it the engine's
// social platform; the local player always signs in; reported achievements and scores are kept
// (and printed) instead of being sent, and the achievements/leaderboard screens print them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        private readonly LocalPlayer player = new LocalPlayer();
        private readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        private readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        private PlayGamesPlatform() { }

        public static PlayGamesPlatform Activate()
        {
            if (instance == null) instance = new PlayGamesPlatform();
            Social.Active = instance;
            Debug.Log("Google Play Games: activated");
            return instance;
        }

        public ILocalUser localUser => player;

        /// <summary>Highest progress reported per achievement id.</summary>
        public IDictionary<string, double> Achievements => new ReadOnlyDictionary<string, double>(achievements);

        /// <summary>Best score reported per leaderboard id.</summary>
        public IDictionary<string, long> Scores => new ReadOnlyDictionary<string, long>(scores);

        /// <summary>
        /// Progress only stays in memory, highest per id, and the callback always gets true; the
        /// plug-in sends it to Google Play Games services instead.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            double old;
            if (!achievements.TryGetValue(achievementID, out old) || progress > old) achievements[achievementID] = progress;
            Debug.Log("Google Play Games: achievement " + achievementID + " " + progress + "%");
            if (callback != null) callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            long old;
            if (!scores.TryGetValue(board, out old) || score > old) scores[board] = score;
            Debug.Log("Google Play Games: score " + score + " on " + board);
            if (callback != null) callback(true);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Google Play Games achievements: "
                + (achievements.Count == 0 ? "(none)" : string.Join(", ", achievements.Select(a => a.Key + " " + a.Value + "%"))));
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Google Play Games leaderboard: "
                + (scores.Count == 0 ? "(none)" : string.Join(", ", scores.Select(s => s.Key + " " + s.Value))));
        }

        private sealed class LocalPlayer : ILocalUser
        {
            public bool authenticated { get; private set; }

            /// <summary>
            /// Sign-in always succeeds here; the plug-in's can fail or be cancelled.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Debug.Log("Google Play Games: local player signed in");
                if (callback != null) callback(true);
            }
        }
    }
}
