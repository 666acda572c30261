/*
 * Ways an effect or a sequence of effects repeats, from no looping to sequences played in random
 * order.
 */
namespace elbeRo.EffectSystem
{
	public enum LoopType
	{
		None,
		Effect,
		Sequence,
		SequenceLoopLast,
		SequenceRandomOrder,
		SequenceOnce,
	}
}
