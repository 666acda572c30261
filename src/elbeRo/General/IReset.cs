/*
 * A single-method contract for objects that can be reset through DoReset.
 */
namespace elbeRo.General
{
	public interface IReset
	{
		void DoReset();
	}
}
