/*
 * Contract that exposes a single read-only float, RandomWeight.
 */
using UnityEngine;

namespace elbeRo
{
	public interface IHasRandomWeight
	{
		float RandomWeight { get; }
	}
}
