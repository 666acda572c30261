/*
 * Adds lookup by id and an initialized flag to the generic asset list, and offers the same queries
 * through IObjectDatabase typed as IIdAsset. The explicit interface members wrap the typed ones,
 * adapting each predicate per element and casting the results. Initialize and Shutdown only set
 * the flag.
 */
using System;
using System.Collections.Generic;

namespace elbeRo.Database
{
	/// <summary>
	/// A database asset of id assets: the generic database plus lookup by id.
	/// </summary>
	public abstract class AbstractDatabase<T> : AbstractGenericObjectDatabase<T>, IObjectDatabase where T : UnityEngine.Object, IIdAsset
	{
		public Type ObjectType
		{
			get { return typeof(T); }
		}

		public bool IsInitialized { get; private set; }

		public bool TryGetAsset(string id, out T asset)
		{
			// A linear scan that skips null entries; with duplicate ids the earliest asset in the
			// list wins.
			asset = FindFirst(a => a.Id == id);
			return asset != null;
		}

		public void Initialize()
		{
			IsInitialized = true;
		}

		public void Shutdown()
		{
			IsInitialized = false;
		}

		bool IObjectDatabase.TryGetAsset(string id, out IIdAsset asset)
		{
			T found;
			bool result = TryGetAsset(id, out found);
			asset = found;
			return result;
		}

		IIdAsset IObjectDatabase.GetAssetAt(int index)
		{
			return GetAssetAt(index);
		}

		List<IIdAsset> IObjectDatabase.FindAll(Predicate<IIdAsset> predicate)
		{
			return FindAll(a => predicate(a)).ConvertAll(a => (IIdAsset)a);
		}

		IIdAsset IObjectDatabase.FindFirst(Predicate<IIdAsset> predicate)
		{
			return FindFirst(a => predicate(a));
		}
	}
}
