/*
 * Six comparison operators; NotEqual, not Equal, is the zero default.
 */
namespace elbeRo.Statemachine
{
	public enum Comparer
	{
		NotEqual,
		Equal,
		Less,
		LessOrEqual,
		Greater,
		GreaterOrEqual
	}
}
