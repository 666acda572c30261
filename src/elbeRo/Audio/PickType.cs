/*
 * Five pick modes; Disabled is zero and the default value.
 */
namespace elbeRo.Audio
{
	public enum PickType
	{
		Disabled,

		Sequence,

		Random,
		RandomNotTwice,

		LoopStartingWithFirst
	}
}
