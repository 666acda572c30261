/*
 * Debug console page that lists every achievement the achievements manager exposes, one row per
 * achievement with its id and Unlock and Lock buttons. Both buttons go through the manager's
 * ReportAchievement, so a forced state takes the same reporting path as one earned in play.
 */
using UnityEngine;
using elbeRo.Debugging.Console;
using elbeRo.UI.Window;
using elbeRo.Singleton;
using CYVATRA.Game.Costumes;
using CYVATRA.Shop;
using CYVATRA.GameLogic;
using elbeRo.EventSystems;
using CYVATRA.Events.DailyQuest;
using CYVATRA.Game.DailyQuest.Records;
using CYVATRA.Platform.PushNotifications;
using CYVATRA.Ads;
using elbeRo.Platform.Social.Achievements;

namespace CYVATRA.DebugConsole
{
	public class AchievementsConsole : AbstractConsole
	{
		#region FIELDS & PROPS 
		private Vector2 achievementsScrollPosition;

		public override string Name
		{
			get { return "Achievements"; }
		}
		#endregion

        #region UIConsole
        public override void OnGUI()
        {
            DrawAchievementsGUI();
        }
        #endregion

        void DrawAchievementsGUI()
		{
			// The scroll position is kept in a field so it survives between OnGUI calls; a local
			// would send the list back to the top on every repaint.
			achievementsScrollPosition = GUILayout.BeginScrollView(achievementsScrollPosition);

            IAchievement[] achievements = MonoBehaviourSingleton<CYVATRAAchievementsManager>.Instance.Achievements;

            for (int i = 0, imax = achievements.Length; i < imax; ++i)
            {
                IAchievement achievement = achievements[i];

                using (new GUILayout.HorizontalScope(GUI.skin.box))
                {
                    GUILayout.Label(achievement.AchievementsId.ToString());
                    GUILayout.FlexibleSpace();

                    // Unlock reports a value of 100 and Lock a value of 0 for the same id, both
                    // with the final argument set to true.
                    if (GUILayout.Button("Unlock"))
                    {
                        MonoBehaviourSingleton<CYVATRAAchievementsManager>.Instance.ReportAchievement(achievement.AchievementsId, 100, true);
                    }
                    if (GUILayout.Button("Lock"))
                    {
                        MonoBehaviourSingleton<CYVATRAAchievementsManager>.Instance.ReportAchievement(achievement.AchievementsId, 0, true);
                    }
                }
            }

            GUILayout.EndScrollView();
		}
	}
}
