/*
 * Holds the placeholder string that marks no animator parameter as chosen.
 */
namespace elbeRo.Utilities
{
	public static class AnimatorUtility
	{
		public const string noParameter = "<None>";
	}
}
