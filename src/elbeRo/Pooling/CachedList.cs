using System;
using System.Collections.Generic;

namespace elbeRo.Pooling
{
	/// <summary>
	/// A reusable list for short-lived use in a using block: Dispose clears it and keeps it for
	/// the next Get.
	/// </summary>
	public class CachedList<T> : List<T>, IDisposable
	{
		private static readonly Stack<CachedList<T>> pool = new Stack<CachedList<T>>();

		public static CachedList<T> Get()
		{
			return pool.Count > 0 ? pool.Pop() : new CachedList<T>();
		}

		public void Dispose()
		{
			Clear();
			if(!pool.Contains(this))
			{
				pool.Push(this);
			}
		}
	}
}
