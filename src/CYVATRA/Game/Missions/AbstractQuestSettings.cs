using System;
using System.Collections.Generic;
using elbeRo.Attributes;
using elbeRo.Database;
using CYVATRA.Game.Missions.Tokens;
using UnityEngine;

namespace CYVATRA.Game.Missions
{
	/// <summary>
	/// A mission: its main goal and extra goals, how long it lasts, its description and tokens.
	/// Each kind of mission says which game event counts as one unit of progress; while a quest
	/// controller follows the mission, that event calls the controller's handler.
	/// </summary>
	public abstract class AbstractQuestSettings : IdAsset
	{
		[SerializeField]
		[LocalizedString]
		private string description;

		[SerializeField]
		[TimeSpan]
		private float timeLimit = 86400f;

		[SerializeField]
		private SubGoal mainGoal;

		[SerializeField]
		private List<SubGoal> goals = new List<SubGoal>();

		[SerializeField]
		private List<AbstractToken> tokens = new List<AbstractToken>();

		private Action questProgressHandler;

		public string Description { get { return description; } }

		/// <summary>
		/// timeLimit holds seconds.
		/// </summary>
		public TimeSpan TimeLimit { get { return TimeSpan.FromSeconds(timeLimit); } }

		public SubGoal MainGoal { get { return mainGoal; } }

		public List<SubGoal> Goals { get { return goals; } }

		public List<AbstractToken> Tokens { get { return tokens; } }

		/// <summary>
		/// One handler at a time: a new one replaces the last.
		/// </summary>
		public void AddQuestProgressHandler(Action handler)
		{
			RemoveQuestProgressHandler();
			questProgressHandler = handler;
			StartListening();
		}

		public void RemoveQuestProgressHandler()
		{
			if (questProgressHandler != null)
			{
				StopListening();
				questProgressHandler = null;
			}
		}

		/// <summary>
		/// Called by the subclass when its event happened.
		/// </summary>
		protected void ReportQuestProgress()
		{
			if (questProgressHandler != null)
			{
				questProgressHandler();
			}
		}

		protected abstract void StartListening();

		protected abstract void StopListening();
	}
}
