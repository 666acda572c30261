/*
 * Season event values; None is zero and the default.
 */
namespace CYVATRA.GameLogic
{
	public enum SeasonEvent
	{
		None,
		Christmas2016
	}
}
