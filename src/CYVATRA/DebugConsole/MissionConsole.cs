/*
 * Draws the "Missions" debug tab from QuestManager.CurrentQuest on every GUI pass, so the console
 * keeps no state of its own. With a current quest, it shows the quest's state, remaining time and
 * progress, plus buttons that report progress to QuestManager and refresh the quest dialog. It
 * then draws one tinted row for the main goal and one for each sub goal. With no quest, it offers
 * only a button to start one. GUI.color is saved and restored around each tinted section so the
 * tints don't carry over into other controls.
 */
using System;
using UnityEngine;
using elbeRo.Debugging;
using elbeRo.Debugging.Console;

using CYVATRA.Game.Missions;
using CYVATRA.Game.Missions.Records;
using CYVATRA.Game.Missions.UI;
using elbeRo.Singleton;


namespace CYVATRA.DebugConsole
{
	public class MissionConsole : AbstractConsole
	{

		public MissionConsole ()
		{
		}
		
		public override string Name {
			get {
				return "Missions";
			}
		}
		

		
		public override void OnGUI ()
		{
			DrawMissionGUI();
		}
		
		private void DrawMissionGUI()
		{
			using (new GUILayout.VerticalScope(GUI.skin.box)) {
				
				QuestRecord quest = QuestManager.CurrentQuest;
				
				if (quest) {
					
					if (GUILayout.Button ("Show Mission Dialog")) {
						QuestDialog.Instance.Show();
					}
					
					using(new GUILayout.HorizontalScope()) {
						
						GUILayout.Label("Mission: " + quest.Settings.name);
						
						Color oldColor = GUI.color;
						// Successful is green, in progress is yellow, and no quest or failure is
						// red. Any other state keeps the current color, which stays in effect for
						// the labels until it is restored below.
						switch (quest.QuestState) {
							case QuestState.Successful:
								GUI.color = Color.green;
								break;
							case QuestState.InProgress:
								GUI.color = Color.yellow;
								break;
							case QuestState.NoQuest:
							case QuestState.Failed:
								GUI.color = Color.red;
								break;

						}
						
						GUILayout.Label("Current State: " + quest.QuestState);
						
						GUILayout.Label("Remaining time: " + quest.Controller.GetRemainingTimeString());
						GUI.color = oldColor;
					}


					using(new GUILayout.HorizontalScope()) {
						// ProgressPercentage is multiplied by 100 for display, so a value of 0.4
						// shows as 40.
						GUILayout.Label(string.Format("Progress: {0}/{1} ({2}%)", quest.Progress, quest.TargetValue, quest.ProgressPercentage*100));

						if (GUILayout.Button("Increase Progress (+1)")) {
							// Progress goes through QuestManager the same way as other reports.
							// The dialog animation is replayed only if the dialog is currently
							// active and enabled.
							QuestManager.ReportQuestProgress(QuestProgress.Create(1));
							
							if (QuestDialog.Instance.isActiveAndEnabled) {
								QuestDialog.Instance.AnimateDebugProgress();
							}
							
						}

						if (GUILayout.Button("Increase Progress (+5)")) {
							QuestManager.ReportQuestProgress(QuestProgress.Create(5));
							
							if (QuestDialog.Instance.isActiveAndEnabled) {
								QuestDialog.Instance.AnimateDebugProgress();
							}
							
						}
						
						if (GUILayout.Button("Reset")) {
							if (QuestDialog.Instance.isActiveAndEnabled) {
								QuestDialog.Instance.AnimateDebugProgress();
							}
						}
						
						if (GUILayout.Button("Fail")) {
							if (QuestDialog.Instance.isActiveAndEnabled) {
								QuestDialog.Instance.UpdateData();
							}
						}
					}
					
					SubGoalRecord mainGoal = quest.MainGoal;
			
					// The main goal is drawn first, then each sub goal, all checked against the
					// same quest progress.
					DrawGoal(mainGoal, quest.Progress);

					for (int i = 0; i < quest.QuestGoals.Count; i++) {
						SubGoalRecord subGoal = quest.QuestGoals[i];
			
						DrawGoal(subGoal, quest.Progress);
					}
					
					// After the quest is finished, the next pass checks CurrentQuest to decide
					// whether the start button appears.
					if (GUILayout.Button ("Kill current Mission")) {
						QuestManager.FinishCurrentQuest();
					}					
					
				} else {
					
					if (GUILayout.Button ("Start new Mission")) {
						QuestManager.StartNewQuest();
					}
				}
				
				
			}
		}
		
		/// <summary>
		/// A goal row is red while the goal is not finished at the given progress. It is yellow
		/// when finished but the prize is not collected, and green when both are true.
		/// </summary>
		private void DrawGoal(SubGoalRecord goal, int progress) {

			bool prizeCollected = goal.PrizeCollected;
			bool completed = goal.GetIsFinished(progress);
			
			Color oldColor = GUI.color;
			if (completed) {
				if (prizeCollected) {
					GUI.color = Color.green;
				} else {
					GUI.color = Color.yellow;
				}
			} else {
				GUI.color = Color.red;
			}
			
			using(new GUILayout.HorizontalScope(GUI.skin.box)) {
				GUILayout.Space(20);
				// Column widths are tenths of the screen after a 20-pixel indent. At 1000 pixels
				// wide, the columns are 200, 200, 100, 200 and 200.
				float tenth = Screen.width / 10f;
				
				GUILayout.Label(string.Format("Reward at: {0}", goal.TargetValue), GUILayout.Width(2*tenth));
				GUILayout.Label(string.Format("{0}", goal.Prize.RewardType), GUILayout.Width(2*tenth));
				GUILayout.Label(string.Format("{0}x", goal.PrizeAmount), GUILayout.Width(tenth));
				GUILayout.Label(string.Format("{0}", goal.Prize.DisplayName), GUILayout.Width(2*tenth));
				GUILayout.Label(string.Format("[collected: {0}]", goal.PrizeCollected), GUILayout.Width(2*tenth));
			}
			
			GUI.color = oldColor;
			
		}
		
	}
}
