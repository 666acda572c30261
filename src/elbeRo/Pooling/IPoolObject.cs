/*
 * A callback on a pooled object, called when the object goes back into its pool.
 */
namespace elbeRo.Pooling
{
	public interface IPoolObject
	{
		void OnReturnedToPool();
	}
}
