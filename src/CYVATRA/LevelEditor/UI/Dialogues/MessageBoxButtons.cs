/*
 * Flags with no zero member; Yes and No together give 3.
 */
using System;

namespace CYVATRA.LevelEditor.UI.Dialogues
{
	[Flags]
	public enum MessageBoxButtons
	{
		Yes			= 0x0001,
		No			= 0x0002
	}
}
