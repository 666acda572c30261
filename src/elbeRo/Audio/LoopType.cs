/*
 * Six audio loop modes, from None at zero to SequenceOnce at five.
 */
using UnityEngine;

namespace elbeRo.Audio
{
	public enum LoopType
	{
		None,

		Clip,

		Sequence,

		SequenceLoopLast,

		SequenceRandomOrder,

		SequenceOnce
	}
}
