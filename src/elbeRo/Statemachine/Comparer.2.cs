/*
 * Comparison operators: not equal, equal, and the four ordered comparisons.
 */
namespace elbeRo.StateMachine
{
	public enum Comparer
	{
		NotEqual,
		Equal,
		Less,
		LessOrEqual,
		Greater,
		GreaterOrEqual,
	}
}
