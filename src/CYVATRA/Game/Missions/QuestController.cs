/*
 * Runs one quest record at run time. The controller links itself to the record, works out the
 * starting state, and watches the time limit through a timer callback. Progress comes in two ways:
 * through the handler registered on the record's settings, which forwards it to QuestManager, or
 * directly through ReportProgress. ReportProgress updates the record and raises a QuestFinished
 * event on success or on expiry. Dispose detaches the handler, the back-reference and the timer
 * subscription.
 */
using System;
using elbeRo.General;
using elbeRo.EventSystems;
using elbeRo.Serialization;
using CYVATRA.Game.Missions.Records;
using CYVATRA.Shop.Packages.Unlockables;
using UnityEngine;

namespace CYVATRA.Game.Missions
{
	public class QuestController : IDisposable
	{
		public QuestController(QuestRecord questRecord)
		{
			Record = questRecord;
			Record.Controller = this;
			Timer = new TimeTracker(DateTime.Now, 1);
			Timer.OnTimerInterval += HandleTimerUpdate;
			// Success is checked before the time limit, so a record that met its goal stays
			// Successful even if its limit has already passed.
			if (Record.GetIsSucceeded())
			{
				Record.QuestState = QuestState.Successful;
			}
			else if (GetRemainingTime().TotalSeconds <= 0.0)
			{
				Record.QuestState = QuestState.Failed;
			}
			else
			{
				Record.QuestState = QuestState.InProgress;
			}
			// Every progress report raised by the settings is forwarded as exactly one unit of
			// progress.
			Record.Settings.AddQuestProgressHandler(delegate
			{
				Debug.Log("Quest Progress reported!");
				QuestManager.ReportQuestProgress(QuestProgress.Create(1));
			});
		}

		public QuestRecord Record { get; private set; }

		public TimeTracker Timer { get; private set; }

		public void ReplaceOwnedRewards()
		{
			if (Record.MainGoal.Prize.IsBought)
			{
				AbstractPrizeItem randomReward = PrizeItemDatabase.RandomReward;
				Record.MainGoal.OverwriteReward(randomReward, 1);
			}
		}

		/// <summary>
		/// Together with operators true and false, this lets a controller be used directly as a
		/// condition, meaning it is not null.
		/// </summary>
		public static implicit operator bool(QuestController obj)
		{
			return obj != null;
		}

		public void Dispose()
		{
			if ((SerializedUnique)Record)
			{
				Record.Settings.RemoveQuestProgressHandler();
				Record.Controller = null;
			}
			Timer.OnTimerInterval -= HandleTimerUpdate;
		}

		private void HandleTimerUpdate()
		{
			// This runs once at expiry: it settles the state and sends QuestFinished unless the
			// quest is already Successful, then unsubscribes itself so later ticks do nothing.
			if (GetRemainingTime().TotalSeconds <= 0.0)
			{
				if (Record.QuestState != QuestState.Successful)
				{
					Record.QuestState = ((!Record.GetIsSucceeded()) ? QuestState.Failed : QuestState.Successful);
					EventSystem.Instance.SendEvent(delegate(Events.QuestFinished @event)
					{
						@event.Quest = Record;
					});
				}
				Timer.OnTimerInterval -= HandleTimerUpdate;
			}
		}

		public TimeSpan GetRemainingTime()
		{
			DateTime now = DateTime.Now;
			DateTime timeLimit = Record.TimeLimit;
			TimeSpan result = timeLimit - now;
			return result;
		}

		public string GetRemainingTimeString()
		{
			TimeSpan remainingTime = GetRemainingTime();
			if (remainingTime.TotalSeconds <= 0.0)
			{
				// Examples: 1h 5m 3s left gives "01:05:03", 4m 7s left gives "04:07", and an
				// expired quest gives "00:00".
				return $"{0:D2}:{0:D2}";
			}
			if (remainingTime.TotalHours >= 1.0)
			{
				return $"{remainingTime.Hours:D2}:{remainingTime.Minutes:D2}:{remainingTime.Seconds:D2}";
			}
			return $"{remainingTime.Minutes:D2}:{remainingTime.Seconds:D2}";
		}

		public ReportProgressResult ReportProgress(QuestProgress progress)
		{
			ReportProgressResult reportProgressResult = ReportProgressResult.None;
			if (GetRemainingTime().TotalSeconds > 0.0)
			{
				if (!Record.GetIsSucceeded() && Record.ReportProgress(progress.Progress))
				{
					reportProgressResult |= ReportProgressResult.Reported;
				}
				// GoalFinished is set whenever the record counts as succeeded while time remains,
				// even if it had already succeeded before this call.
				if (Record.GetIsSucceeded())
				{
					Record.QuestState = QuestState.Successful;
					EventSystem.Instance.SendEvent(delegate(Events.QuestFinished @event)
					{
						@event.Quest = Record;
					});
					reportProgressResult |= ReportProgressResult.GoalFinished;
				}
			}
			else if (!Record.GetIsSucceeded())
			{
				Record.QuestState = QuestState.Failed;
				EventSystem.Instance.SendEvent(delegate(Events.QuestFinished @event)
				{
					@event.Quest = Record;
				});
			}
			return reportProgressResult;
		}

		public static bool operator true(QuestController obj)
		{
			return obj != null;
		}

		public static bool operator false(QuestController obj)
		{
			return obj == null;
		}
	}
}
