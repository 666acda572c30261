/*
 * A pool that takes an object back through Free.
 */
namespace elbeRo.Pooling
{
	public interface IObjectPool
	{
		void Free(object obj);
	}
}
