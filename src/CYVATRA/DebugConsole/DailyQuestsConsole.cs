/*
 * Debug console page that shows each of the local player's active daily quests. Each row holds the
 * quest description, its goal progress against the goal value, and Reset, Trigger and Finish
 * buttons. Every button raises a DailyQuestChangedEvent carrying that row's quest and then saves
 * the player. Only Trigger changes the goal record, by reporting one unit of progress first.
 */
using elbeRo.Debugging.Console;
using UnityEngine;
using CYVATRA.GameLogic;
using elbeRo.EventSystems;
using elbeRo.Singleton;
using CYVATRA.Events.DailyQuest;
using CYVATRA.Game.DailyQuest.Records;

namespace CYVATRA.DebugConsole
{
	public class DailyQuestsConsole : AbstractConsole
	{
		public override string Name
		{
			get { return "Quests"; }
		}

        #region UIConsole
        public override void OnGUI()
        {
            DrawQuestsGUI();
        }
        #endregion

        void DrawQuestsGUI()
        {
            Color backgroundColor = GUI.backgroundColor;
            Color contentColor = GUI.contentColor;
            int containerWidth = Screen.width - 24;
            int blockWidth = containerWidth / 3;

            using (new GUILayout.VerticalScope())
            {
                foreach (var quest in LocalPlayer.Instance.Record.ActiveQuests)
                {
                    using (new GUILayout.HorizontalScope(GUI.skin.box))
                    {
                        DailyQuestGoalRecord goalRecord;
                        // The goal record is looked up by the quest settings' Goal, and its
                        // Progress and Value fill the second label, e.g. "Progress: 2/5".
                        quest.TryGetGoalRecord(quest.DailyQuestSettings.Goal, out goalRecord);

                        using (new GUILayout.VerticalScope())
                        {
                            GUILayout.Label(quest.GetLocalizedDescription());
                            GUILayout.Label(string.Format("Progress: {0}/{1}", goalRecord.Progress, goalRecord.Value));
                        }
                        GUILayout.FlexibleSpace();
                        if (GUILayout.Button("Reset"))
                        {
                            // The event is configured through a lambda that sets its Quest to the
                            // quest of this row.
                            AbstractSingleton<EventSystem>.Instance.SendEvent<DailyQuestChangedEvent>(@event => @event.Quest = quest);
                            LocalPlayer.Instance.Save();
                        }
                        if (GUILayout.Button("Trigger"))
                        {
                            // Progress is reported before the event is sent, so handlers of
                            // DailyQuestChangedEvent see the new value; e.g. 2/5 becomes 3/5.
                            goalRecord.ReportProgress(1);
                            AbstractSingleton<EventSystem>.Instance.SendEvent<DailyQuestChangedEvent>(@event => @event.Quest = quest);
                            LocalPlayer.Instance.Save();
                        }
                        if (GUILayout.Button("Finish"))
                        {
                            AbstractSingleton<EventSystem>.Instance.SendEvent<DailyQuestChangedEvent>(@event => @event.Quest = quest);
                            LocalPlayer.Instance.Save();
                        }
                    }
                }
            }
        }
	}
}
