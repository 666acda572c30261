/*
 * Bit flags, so NotEnoughCredits and MaxLevelReached together give 3.
 */
using System;

namespace CYVATRA.Game.Dolphin
{
	[Flags]
	public enum UpgradeError
	{
		None					=0,
		NotEnoughCredits		=0x1,
		MaxLevelReached			=0x2
	}
}
