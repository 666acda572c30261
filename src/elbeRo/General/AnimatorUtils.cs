/*
 * Static holder of noParameter, a const baked into each caller when it compiles.
 */
using UnityEngine;

namespace elbeRo.General
{
	public static class AnimatorUtils
	{
		public const string noParameter = "<None>";
	}
}
