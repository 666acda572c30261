using UnityEngine;
using System.Collections.Generic;
using SystemExt = System;
using System.Runtime.Serialization;
using elbeRo.Database;
using System.Diagnostics;
using elbeRo.Serialization;
using elbeRo.EventSystems;
using elbeRo.Localization;
using elbeRo.Extensions;
using CYVATRA.Events;

namespace CYVATRA.Game.Missions.Records {
	
	/// <summary>
	/// Registro con los datos de un Quest para almacenar.
	/// </summary>
	[SystemExt.Serializable, DataContract]
	public sealed class QuestRecord : SerializedUnique {
		/// <summary>
		/// Referencia de Quest.
		/// </summary>
		[SerializeField, DataMember] private AssetRef<AbstractQuestSettings> quest;
		/// <summary>
		/// Sub goal de Quest principal.
		/// </summary>
		[SerializeField, DataMember] private SubGoalRecord mainGoal;
		/// <summary>
		/// Sub goales extra de Quest.
		/// </summary>
		[SerializeField, DataMember] private List<SubGoalRecord> questGoals = new List<SubGoalRecord>();
		/// <summary>
		/// Progreso actual de Quest.
		/// </summary>
		[SerializeField, DataMember] private int progress;
		/// <summary>
		/// Tiempo límite del Quest.
		/// </summary>
		[SerializeField, DataMember] private SystemExt.DateTime timeLimit;
		/// <summary>
		/// Estado actual de Quest.
		/// </summary>
		[SerializeField, DataMember] private QuestState questState;

		/// <summary>
		/// Quest Controller.
		/// </summary>
		[System.NonSerialized, IgnoreDataMember] private QuestController controller;

		/// <summary>
		/// Inicializar nuevo Quest record.
		/// </summary>
		/// <param name="questSettings">Quest settings.</param>
		public QuestRecord(AbstractQuestSettings questSettings) : base() {
			// The stored reference is what Settings returns, and tokens and the description read
			// from it.
			this.quest = questSettings;
			List<SubGoal> goals = questSettings.Goals;
			for(int i = 0; i < goals.Count; ++i) {
				SubGoal goal = questSettings.Goals[i];
				SubGoalRecord record = goal.CreateRecord();
				// The record is checked before being added, so only records that pass this test
				// reach QuestGoals.
				if(record) {
					this.QuestGoals.Add(record);
				}
			}
			// The main goal is built after the extra goals; TargetValue and the finish check
			// depend on it, so it must be set before progress is reported.
			this.MainGoal = questSettings.MainGoal.CreateRecord();
			// The deadline is fixed when the record is created, using local time plus the quest's
			// duration, and is not recomputed from the settings later.
			this.timeLimit = SystemExt.DateTime.Now + questSettings.TimeLimit;
			this.QuestState = QuestState.InProgress;
		}

		/// <summary>
		/// Obtiene AbstractQuestSettings asociado con este record.
		/// </summary>
		/// <value>Quest settings.</value>
		[IgnoreDataMember] public AbstractQuestSettings Settings { get { return this.quest; } }
		/// <summary>
		/// Obtiene el progreso actual del Quest.
		/// </summary>
		[IgnoreDataMember] public int Progress { get { return this.progress; } }
		/// <summary>
		/// Obtiene el progreso entre 0 y 1.
		/// </summary>
		[IgnoreDataMember] public float ProgressPercentage { get { return (float)this.Progress / (float)this.TargetValue; } }
		/// <summary>
		/// Obtiene o establece referencia de Quest.
		/// </summary>
		[IgnoreDataMember] public QuestController Controller { get { return this.controller; } set { this.controller = value; } }


		/// <summary>
		/// Obtiene el valor objetivo del Quest.
		/// </summary>
		[IgnoreDataMember] public int TargetValue { get { return this.MainGoal.TargetValue; } }
		/// <summary>
		/// Obtiene el tiempo límite que tiene activo el Quest antes de expirar.
		/// </summary>
		[IgnoreDataMember] public SystemExt.DateTime TimeLimit { get { return this.timeLimit; } }
		/// <summary>
		/// Obtiene sub goals adicionales del Quest.
		/// </summary>
		[IgnoreDataMember] public List<SubGoalRecord> QuestGoals { get { return this.questGoals; } private set { this.questGoals = value; } }
		/// <summary>
		/// Obtiene o Establece el Sub Goal principal de Quest.
		/// </summary>
		[IgnoreDataMember] public SubGoalRecord MainGoal { get { return this.mainGoal; } private set { this.mainGoal = value; } }
		/// <summary>
		/// Obtiene o establece el estado actual del Quest.
		/// </summary>
		[IgnoreDataMember] public QuestState QuestState { get { return this.questState; } set { this.questState = value; } }

		/// <summary>
		/// Determina si el quest fue completado.
		/// </summary>
		/// <returns><c>true</c>, Si ha sido completado <c>false</c> si no.</returns>
		public bool GetIsSucceeded() {
			// Success compares progress only with the main goal; the extra goals do not take part.
			return this.MainGoal.GetIsFinished(this.Progress);
		}

		/// <summary>
		/// Reportar progreso al Quest.
		/// </summary>
		/// <param name="progress">El nuevo progreso a agregar.</param>
		public bool ReportProgress(int progress) {
			// Progress stays between 0 and the main target, so negative reports can lower it but
			// never below 0. For example, with a target of 10, progress 8 plus 5 gives 10, and
			// progress 3 minus 7 gives 0.
			this.progress = Mathf.Clamp(this.progress + progress, 0, this.TargetValue);
			return true;
		}

		/// <summary>
		/// Reiniciar progreso del Quest.
		/// </summary>
		[Conditional("DEVELOPER_CONSOLE")]
		public void Restart() {
			// The call exists only in builds that define DEVELOPER_CONSOLE; in other builds calls
			// to it are removed by the compiler.
			this.progress = 0;
		}
			
		/// <summary>
		/// Cancela el quest actual.
		/// </summary>
		[Conditional("DEVELOPER_CONSOLE")]
		public void FailMission() {
			// The deadline is moved to now and the state is set to Failed together, so both agree
			// that the quest has ended.
			this.timeLimit = System.DateTime.Now;
			this.questState = QuestState.Failed;
		}

		/// <summary>
		/// Completar quest automáticamente cambiando el progreso al valor objetivo.
		/// </summary>
		[Conditional("DEVELOPER_CONSOLE")]
		public void Succeed() {
			// Because progress is set to the target, the check below is expected to pass; the
			// event is still sent only after GetIsSucceeded confirms it.
			this.progress = this.TargetValue;
			if(this.GetIsSucceeded()) {
				Singleton<EventSystem>.Instance.SendEvent<QuestFinished>(@event => {
					@event.Quest = this;
				});
			}
		}

		/// <summary>
		/// Consigue descripción localizada.
		/// </summary>
		/// <returns>Descripción localizada de Quest.</returns>
		public string GetLocalizedDescription() {
			return LocalizeString(this.Settings.Description);
		}
		
		/// <summary>
		/// Tokens are replaced in list order, and null entries are skipped. A value that itself
		/// contains a later token's text would be replaced again.
		/// </summary>
		string LocalizeString(string locaID) {
			string loc = Localizer.Get(locaID);
			for(int i = 0, count = this.Settings.Tokens.Count; i < count; ++i) {
				Tokens.AbstractToken token = this.Settings.Tokens[i];
				if(token != null) {
					loc = loc.Substitute(token.Token, token.GetValue(this));
				}
			}
			return loc;
		}
	}

}
