/*
 * The stages of a swipe gesture: idle, running or finished.
 */
namespace elbeRo.Input
{
	public enum SwipeState
	{
		Idle,
		Running,
		Finished,
	}
}
