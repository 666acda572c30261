namespace elbeRo.Social.Achievements
{
	public interface IAchievementsManager
	{
		IAchievement[] Achievements { get; }

        bool HasUnlockedAchievement(string achievementId);

        /// <summary>
        /// Takes a predicate, so callers can match on any property, not only the id.
        /// </summary>
        IAchievement GetAchievement(System.Predicate<IAchievement> predicate);

        /// <summary>
        /// Reports to the correct achievement
        /// </summary>
        /// <param name="id">Achievment ID</param>
        /// <param name="percentCompleted">Percent completed (0-100)</param>
        /// <param name="displayNotification">Set to 'true' to display native popup</param>
        void ReportAchievement(string id, float percentCompleted, bool displayNotification = true);
        
    }
}
