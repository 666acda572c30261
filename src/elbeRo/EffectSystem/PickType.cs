/*
 * Ways to pick the next entry: off, in sequence, random, RandomNotTwice, or looping from the first
 * entry.
 */
namespace elbeRo.EffectSystem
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
