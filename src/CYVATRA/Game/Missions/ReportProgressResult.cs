/*
 * Bit flags; Reported and GoalFinished together give the value 3.
 */
using System;

namespace CYVATRA.Game.Missions
{
    [Flags]
    public enum ReportProgressResult
    {
        None            = 0,
        Reported        = 1,
        GoalFinished    = 2
    }
}
