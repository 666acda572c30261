using System;
using UnityEngine;

namespace elbeRo.Platform.Social.Achievements
{
	/// <summary>
	/// An achievement as set up in the data: its ids (own and the platform's), texts, progress
	/// (0..100, as the checker reports it and the list reads it) and whether a report to the platform is still pending.
	/// </summary>
	[Serializable]
	public class SerializedAchievement : IAchievement
	{
		[SerializeField]
		private string achievementsId;

		[SerializeField]
		private string achievementsReportId;

		[SerializeField]
		private string title;

		[SerializeField]
		private string description;

		[SerializeField]
		private float progress;

		[SerializeField]
		private bool isReportPending;

		public string AchievementsId
		{
			get { return achievementsId; }
		}

		public string AchievementsReportId
		{
			get { return achievementsReportId; }
		}

		public bool IsReportPending
		{
			get { return isReportPending; }
			set { isReportPending = value; }
		}

		public float Progress
		{
			get { return progress; }
			set { progress = Mathf.Clamp(value, 0f, 100f); }
		}

		public string Title
		{
			get { return title; }
		}

		public string Description
		{
			get { return description; }
		}

		public void Reset()
		{
			progress = 0.0f;
			isReportPending = false;
		}
	}
}
