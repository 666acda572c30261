using System;
using SelriNex.Unity.Utils;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Interface defining the core social manager functionality. Can be derived
/// to customatomically handle login, achievements, leaderboards, and challenges.
/// </summary>
public interface ISocialManager
{
    /// <summary>
    /// Event called when manager's authentication process succeeds.
    /// </summary>
    event Action OnAuthenticated;

    /// <summary>
    /// Event called when manager's authentication process fails.
    /// </summary>
    event Action OnAuthenticationFailed;

    /// <summary>
    /// Event called when manager is done loading achievements list from the platform.
    /// </summary>
    event Action OnAchievementsLoaded;

    /// <summary>
    /// Event called when manager reports an achievement progress. Passes the
    /// ID of the reported achievement.
    /// </summary>
    event Action<string> OnAchievementReported;
    
    /// <summary>
    /// Core method called to initialize manager specifics to interface with
    /// the respective "native" framework.
    /// </summary>
    /// <param name="onSuccess">Returns true on successful initialization of the manager.</param>
    void Initialize(SocialSettings settings, Action<bool> onSuccess);

    /// <summary>
    /// Resets all achievements related to the authenticated player on the respective game services.
    /// </summary>
    void ResetAchievements();

    /// <summary>
    /// Return true if the achievement whose ID is passed was already obtained (finalised to 100% completion).
    /// </summary>
    bool IsAchievementCompleted(string achievementId);

    /// <summary>
    /// Updates progress of the certain achievement for given achievement ID. Args
    /// (bool, string, float, bool) are "on_successful_update", "achievement_id", "progress_percentage", "achievement_unlocked".
    /// </summary>
    /// <param name="achievementId">ID of the achievement whose progress will be updated.</param>
    /// <param name="progressCompleted">Completion status from the range of [0f - 100f]</param>
    /// <param name="onReported">Action(boolean wasSuccessfullyReported, string referenceID, float progressCompleted, boolean wasUnlocked)</param>
    void ReportAchievementProgress(string achievementId, float progressCompleted, bool notify, Action<bool, string, float, bool> onReported);
    
    /// <summary>
    /// Reports given score to given leaderboardID.
    /// </summary>
    void ReportScore(long score, string leaderboardID, Action<bool> onSuccess = null);
    
    /// <summary>
    /// Returns reference to the object which represent requested achievement.
    /// </summary>
    IAchievement GetAchievement(string achievementId);
    
    /// <summary>
    /// Opens provider's default UI (popup) for achievements.
    /// </summary>
    void ShowDefaultAchievementUI();
    
    /// <summary>
    /// Opens provider's default UI (popup) for leaderboards.
    /// </summary>
    void ShowDefaultLeaderboardUI();
    
    /// <summary>
    /// Opens provider's default UI (popup) for challenges.
    /// </summary>
    void ShowDefaultChallengesUI();
    
    /// <summary>
    /// Is set to "true" if provider has internal function to handle
    /// the looks of displaying achievement UI.
    /// </summary>
    bool ShowDefaultAchievementPopup { get; }
    
    /// <summary>
    /// Is set to "true" if provider has internal logic to handle
    /// the views of achievement banners.
    /// </summary>
    bool HasDefaultAchievementsBanner { get; }

    /// <summary>
    /// Returns reference to all available achievements for given provider.
    /// </summary>
    IAchievement[] achievements { get; }

    /// <summary>
    /// Returns value "true" if the user has been authenticated
    /// correctly to the selected provider.
    /// </summary>
    bool IsUserAuthenticated { get; }
}
