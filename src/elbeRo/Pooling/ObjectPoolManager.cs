using System;
using System.Collections.Generic;

namespace elbeRo.Pooling
{
	/// <summary>
	/// Pool of plain objects (events, results, progress records): CreateObject reuses an object
	/// given back with ReturnObject, after its IPoolObject.OnReturnedToPool has cleared it.
	/// </summary>
	public static class ObjectPoolManager
	{
		private static readonly Dictionary<Type, Stack<object>> pools = new Dictionary<Type, Stack<object>>();
		private static readonly HashSet<object> pooled = new HashSet<object>(ReferenceEqualityComparer.Instance);

		public static T CreateObject<T>(Action<T> init = null) where T : class, new()
		{
			T obj = null;
			Stack<object> stack;
			if(pools.TryGetValue(typeof(T), out stack) && stack.Count > 0)
			{
				obj = (T)stack.Pop();
				pooled.Remove(obj);
			}
			if(obj == null)
			{
				obj = new T();
			}
			if(init != null)
			{
				init(obj);
			}
			return obj;
		}

		public static void ReturnObject(object obj)
		{
			if(obj == null || !pooled.Add(obj))
			{
				return;
			}

			IPoolObject poolObject = obj as IPoolObject;
			if(poolObject != null)
			{
				poolObject.OnReturnedToPool();
			}

			Stack<object> stack;
			if(!pools.TryGetValue(obj.GetType(), out stack))
			{
				stack = new Stack<object>();
				pools.Add(obj.GetType(), stack);
			}
			stack.Push(obj);
		}
	}
}
