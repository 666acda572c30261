using System;
using elbeRo.Social.Achievements;
using UnityEngine.SocialPlatforms;

namespace elbeRo.Social
{
    /// <summary>
    /// Also IDisposable, so whoever holds an instance is expected to dispose it.
    /// </summary>
    public interface ISocialManager : IDisposable
    {
        event Action OnAuthenticated;
        event Action OnAuthenticationFailed;
        event Action OnAchievementsLoaded;
        event Action<string> OnAchievementReported;

        bool IsUserAuthenticated { get; }

        bool ShowDefaultAchievementPopup { get; }

        bool HasDefaultAchievementsBanner { get; }

        /// <summary>
        /// Fully qualified because elbeRo.Social.Achievements also declares IAchievement, and
        /// both namespaces are imported here. An unqualified name would be ambiguous.
        /// </summary>
        UnityEngine.SocialPlatforms.IAchievement[] Achievements { get; }

        void Initialize(IAchievementsManager manager, SocialSettings settings, Action<bool> onSuccess);

        void Authenticate(Action<bool> onSuccess);

        void ResetAchievements();

        bool IsAchievementCompleted(string achievementId);

        /// <summary>
        /// The callback takes four arguments whose meaning this interface does not name.
        /// </summary>
        void ReportAchievementProgress(string achievementId, float progressCompleted, bool notify, Action<bool, string, float, bool> onReported);

        /// <summary>
        /// Report score to the Leaderboard service provider (e.g. GameCenter).
        /// </summary>
        /// <param name="score">Score value</param>
        /// <param name="leaderboardID">Leaderboard identifyer</param>
        /// <param name="onSuccess">Success-Call back handle, is invoked even if authentication fails. The callback will receive one argument indicating if authentication was 
        /// sucessful or not if OnReportScore was actually called</param>
        void ReportScore(long score, string leaderboardID, Action<bool> onSuccess = null);
        
        /// <summary>
        /// Qualified for the same reason as Achievements: two imported namespaces declare
        /// IAchievement.
        /// </summary>
        UnityEngine.SocialPlatforms.IAchievement GetAchievement(string achievementId);   

        void ShowDefaultAchievementUI();

        void ShowDefaultLeaderboardUI();

        void ShowDefaultChallengesUI();
    }
}
