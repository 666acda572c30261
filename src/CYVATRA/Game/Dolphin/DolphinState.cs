/*
 * Three states; Default is zero, so an unset field reads as Default.
 */
namespace CYVATRA.Game.Dolphin
{
	public enum DolphinState
	{
		Default,
		Tutorial,
		Menu
	}
}
