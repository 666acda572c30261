/*
 * Ten audio cue values, numbered 0 to 9 starting from Laugh.
 */
namespace CYVATRA.Game.Dolphin
{
	public enum DolphinAudio
	{
		Laugh,
		EatFish,
		Yawn,
		Choose,
		WalkWater,
		FrontFlip,
		Accelerate,
		Slowdown,
		Idle,
		Swim
	}
}
