// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (ILocalUser, IAchievement,
// IAchievementDescription): answered offline by the Play Games stand-in, which keeps what is reported. With the
// plug-in's debug log on, the sign-in and the achievements' screen (there is no UI here) are logged.
using System;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string userName { get; }
        string id { get; }
        bool underage { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
    }

    public interface IAchievementDescription
    {
        string id { get; }
        string title { get; }
        string unachievedDescription { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly OfflineLocalUser user = new OfflineLocalUser();

        public static ILocalUser localUser
        {
            get { return user; }
        }

        /// <summary>Progress is kept only for a signed-in user; the callback tells whether it was.</summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated)
            {
                PlayGamesPlatform.KeepProgress(achievementID, progress);
            }
            if (callback != null) callback(user.authenticated);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated)
            {
                PlayGamesPlatform.KeepScore(board, score);
            }
            if (callback != null) callback(user.authenticated);
        }

        /// <summary>The achievements reported so far (none before sign-in).</summary>
        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            var achievements = new List<IAchievement>();
            if (user.authenticated)
            {
                foreach (KeyValuePair<string, double> pair in PlayGamesPlatform.reportedAchievements)
                {
                    achievements.Add(new KeptAchievement(pair.Key));
                }
            }
            callback(achievements.ToArray());
        }

        /// <summary>The descriptions come from the Play Games console; there is no catalogue offline.</summary>
        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
        {
            callback(new IAchievementDescription[0]);
        }

        /// <summary>No UI is drawn here; only a signed-in user has the achievements to show.</summary>
        public static void ShowAchievementsUI()
        {
            if (PlayGamesPlatform.DebugLogEnabled && user.authenticated) Debug.Log("Play Games: showing the achievements");
        }

        /// <summary>The device's player: signs in offline once Play Games is activated.</summary>
        class OfflineLocalUser : ILocalUser
        {
            public string userName
            {
                get { return authenticated ? "LocalPlayer" : ""; }
            }

            public string id
            {
                get { return authenticated ? "local" : ""; }
            }

            public bool underage
            {
                get { return false; }
            }

            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = PlayGamesPlatform.activated;
                if (PlayGamesPlatform.DebugLogEnabled) Debug.Log(authenticated ? "Play Games: signed in as " + userName : "Play Games: sign-in failed");
                if (callback != null) callback(authenticated);
            }
        }

        class KeptAchievement : IAchievement
        {
            public string id { get; private set; }

            public KeptAchievement(string id)
            {
                this.id = id;
            }
        }
    }
}
