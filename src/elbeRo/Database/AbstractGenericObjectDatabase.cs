using System;
using System.Collections.Generic;
using UnityEngine;

namespace elbeRo.Database
{
	/// <summary>
	/// A database asset holding a list of assets of type T, in order.
	/// </summary>
	public abstract class AbstractGenericObjectDatabase<T> : ScriptableObject, IGenericCollection where T : UnityEngine.Object
	{
		[SerializeField]
		private List<T> assets = new List<T>();

		public Type AssetType
		{
			get { return typeof(T); }
		}

		public int GetAssetCount()
		{
			return assets.Count;
		}

		public T GetAssetAt(int index)
		{
			return assets[index];
		}

		/// <summary>
		/// The first asset the predicate accepts, or null.
		/// </summary>
		public T FindFirst(Predicate<T> predicate)
		{
			foreach(T asset in assets)
			{
				if(asset && predicate(asset))
				{
					return asset;
				}
			}
			return null;
		}

		public List<T> FindAll(Predicate<T> predicate)
		{
			List<T> result = new List<T>();
			foreach(T asset in assets)
			{
				if(asset && predicate(asset))
				{
					result.Add(asset);
				}
			}
			return result;
		}
	}
}
