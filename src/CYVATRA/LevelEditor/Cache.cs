/*
 * Generic key-value store over a Dictionary: Set overwrites any existing entry for the key, and
 * Get returns default(Value) for an absent key instead of throwing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CYVATRA.LevelEditor
{

	[AddComponentMenu("CYVATRA/LevelEditor/Cache")]	
	public class Cache<Key, Value>
	{
		private Dictionary<Key, Value> cache = new Dictionary<Key, Value>();
	    	
		public void Set(Key type, Value data)
   	{
			cache[type] = data;
		}
		
		public Value Get(Key type)
		{
			if(cache.ContainsKey(type))
			{
				return cache[type];
			}
			return default(Value);
		}
	}
}
