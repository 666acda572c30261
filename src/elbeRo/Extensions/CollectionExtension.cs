/*
 * Search and random-pick helpers for lists and sequences. A search that finds nothing, or a pick
 * from an empty list, yields default(T) instead of throwing.
 */
using System;
using System.Collections.Generic;

namespace elbeRo.Extensions
{
	public static class CollectionExtension
	{
		public static T FindFirstOrDefault<T>(this IEnumerable<T> source, Predicate<T> predicate)
		{
			foreach(T item in source)
			{
				if(predicate(item))
				{
					return item;
				}
			}
			return default(T);
		}

		public static T FindLastOrDefault<T>(this IList<T> source, Predicate<T> predicate)
		{
			for(int i = source.Count - 1; i >= 0; i--)
			{
				if(predicate(source[i]))
				{
					return source[i];
				}
			}
			return default(T);
		}

		public static T RandomElement<T>(this IList<T> source)
		{
			// The int Range excludes its maximum, so indices run from 0 to Count-1.
			return source.Count > 0 ? source[UnityEngine.Random.Range(0, source.Count)] : default(T);
		}

		/// <summary>
		/// Puts the items in random order, in place.
		/// </summary>
		public static void Shuffle<T>(this IList<T> source)
		{
			// Swaps each position i, from the end, with a random j in 0..i. For three items this
			// gives 3·2 = 6 equally likely orders.
			for(int i = source.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T item = source[i];
				source[i] = source[j];
				source[j] = item;
			}
		}
	}
}
