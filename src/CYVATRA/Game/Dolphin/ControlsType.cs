/*
 * Control scheme values; the trailing Count equals four, the number of schemes before it.
 */
namespace CYVATRA.Game.Dolphin
{
	public enum ControlsType
	{
		Swipe,
		Joint,
		FollowTouch,
		Stick,
		Count
	}
}
