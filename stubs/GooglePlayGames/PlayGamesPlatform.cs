// Stand-in for the Google Play Games plug-in (GooglePlayGames, GooglePlayGames.BasicApi): no Play services here;
// Activate makes it the platform behind UnityEngine.Social, whose local user then signs in offline. It keeps the
// achievements and scores reported through Social in the static collections below.
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        /// <summary>Achievement id to the highest progress reported (percent, 100 = unlocked).</summary>
        public static readonly Dictionary<string, double> reportedAchievements = new Dictionary<string, double>();

        /// <summary>Leaderboard id to every score reported to it, in order.</summary>
        public static readonly Dictionary<string, List<long>> reportedScores = new Dictionary<string, List<long>>();

        static PlayGamesPlatform instance;

        public static bool DebugLogEnabled { get; set; }

        /// <summary>True once Activate has made this the social platform.</summary>
        internal static bool activated;

        /// <summary>The configuration holds nothing the stand-in uses.</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            if (instance == null)
            {
                InitializeInstance(new PlayGamesClientConfiguration());
            }
            activated = true;
            return instance;
        }

        internal static void KeepProgress(string achievementId, double progress)
        {
            double before;
            if (!reportedAchievements.TryGetValue(achievementId, out before) || progress > before)
            {
                reportedAchievements[achievementId] = progress;
            }
        }

        internal static void KeepScore(string leaderboardId, long score)
        {
            List<long> scores;
            if (!reportedScores.TryGetValue(leaderboardId, out scores))
            {
                scores = new List<long>();
                reportedScores[leaderboardId] = scores;
            }
            scores.Add(score);
        }
    }
}
