using System;
using System.Collections.Generic;

namespace elbeRo.Pooling
{
	/// <summary>
	/// A reusable dictionary for short-lived use: Dispose clears it and keeps it for the next Get.
	/// </summary>
	public class CachedDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IDisposable
	{
		private static readonly Stack<CachedDictionary<TKey, TValue>> pool = new Stack<CachedDictionary<TKey, TValue>>();

		public static CachedDictionary<TKey, TValue> Get()
		{
			return pool.Count > 0 ? pool.Pop() : new CachedDictionary<TKey, TValue>();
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
