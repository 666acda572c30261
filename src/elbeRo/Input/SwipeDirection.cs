/*
 * The four directions a detected swipe can take.
 */
namespace elbeRo.Input
{
	public enum SwipeDirection
	{
		Left,
		Right,
		Up,
		Down,
	}
}
