/*
 * Reported and GoalFinished are separate bits of a flags enum, so together they give the value 3.
 */
using System;

namespace CYVATRA.Game.DailyQuest
{
    [Flags]
    public enum ReportProgressResult
    {
        None = 0,
        Reported = 1,
        GoalFinished = 2
    }
}
