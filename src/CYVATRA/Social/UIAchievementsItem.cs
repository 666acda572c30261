/*
 * Shows one achievement's title, description and completion state. SetAchievement stores the
 * achievement and refreshes the item. While enabled, the item listens for AchievementEvent and
 * refreshes only when the event carries its own achievement id. UpdateData reads current data from
 * the manager by id rather than from the stored copy.
 */
using CYVATRA.UI;
using UnityEngine;
using elbeRo.Singleton;
using elbeRo.EventSystems.Events;
using elbeRo.Platform.Social.Achievements;
using elbeRo.EventSystems;
using elbeRo.Localization;
using elbeRo.Legacy.NGUIExtensions.UI;

namespace CYVATRA.Social {
    public class UIAchievementsItem: UIBase {

		#region Class variables
		[SerializeField]
        private SerializedAchievement m_achievement;
        [SerializeField]
        private UILabel title;
        [SerializeField]
        private UILabel description;
		#endregion



		#region Properties
		public SerializedAchievement Achievement {
            get { return m_achievement;}
            private set { m_achievement = value;}
        }
		#endregion



		#region Monobehaviour functions
		protected override void OnEnable() {
			base.OnEnable();
			// Subscribes here and unsubscribes in OnDisable, so inactive items get no events.
			EventSystem.Instance.AddListener<AchievementEvent>(HandleAchievementEvent);

			// Refreshes on enable to catch progress that changed while the item was disabled.
			UpdateData();
		}

		protected override void OnDisable() {
			base.OnDisable();
			EventSystem.Instance.RemoveListener<AchievementEvent>(HandleAchievementEvent);
		}
		#endregion



		#region Event handling
		private void HandleAchievementEvent(AchievementEvent ev) {
			if (Achievement != null && ev.AchievementId == Achievement.AchievementsId)
			{
				UpdateData();
			}
		}
		#endregion


		#region Public
		public void UpdateData() {
            if(CYVATRAAchievementsManager.Instance && Achievement != null) {
                // Looks up by id so the manager's current progress is used, not the serialized
                // copy.
                var achievement = (SerializedAchievement)CYVATRAAchievementsManager.Instance.GetAchievement(a => a.AchievementsId == Achievement.AchievementsId);
                if(achievement != null) {
                    if(title) {
                        title.text = Localizer.Get(achievement.Title);
                    }

                    if(description) {
                        description.text = Localizer.Get(achievement.Description);
                    }
                    // Full saturation only at progress 100 or more, otherwise 0.
                    gameObject.SetSaturation(achievement.Progress >= 100 ? 1 : 0);
                }
            }
        }

        public void SetAchievement(SerializedAchievement a) {
            Achievement = a;
            UpdateData();
        }
		#endregion
    }
}
