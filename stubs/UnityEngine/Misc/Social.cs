// Stand-in for Unity's UnityEngine.Social (the social platform: sign-in and achievement reports).
// There is no platform service here: the local user signs in at once, and every report is kept in
// Reported (achievement id -> percent) and printed.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static readonly LocalUser user = new LocalUser();

        /// <summary>Stand-in only: the last percent reported for each achievement id.</summary>
        public static readonly Dictionary<string, double> Reported = new Dictionary<string, double>();

        public static ILocalUser localUser { get { return user; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = user.authenticated && !string.IsNullOrEmpty(achievementID);
            if (ok)
            {
                Reported[achievementID] = progress;
                Debug.Log("Social: achievement " + achievementID + " " + progress + "%");
            }
            if (callback != null) callback(ok);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Social: score " + score + " on " + board);
            if (callback != null) callback(user.authenticated);
        }

        public static void ShowAchievementsUI() { }

        public static void ShowLeaderboardUI() { }

        private sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                if (callback != null) callback(true);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }
}
