/*
 * Lists three trick kinds, numbered from zero in declaration order.
 */
namespace CYVATRA.Show.Tricks
{
	public enum TrickType
	{
		SplashRight,
		Kiss,
		SplashLeft,
	}
}
