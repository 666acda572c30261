/*
 * Exposes a float weight used when this item is picked at random.
 */
namespace elbeRo.Math
{
	public interface IHasRandomWeight
	{
		float RandomWeight { get; }
	}
}
