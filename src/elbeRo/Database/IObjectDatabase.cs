/*
 * A database of id-keyed assets of one ObjectType. It finds assets by id, by index below
 * GetAssetCount, or by predicate, and exposes Initialize, Shutdown and IsInitialized.
 */
using System;
using System.Collections.Generic;

namespace elbeRo.Database
{
	public interface IObjectDatabase
	{
		Type	ObjectType		{ get; }
		bool	IsInitialized	{ get; }

		bool		TryGetAsset(string id, out IIdAsset asset);
		int			GetAssetCount();
		IIdAsset	GetAssetAt(int index);

		List<IIdAsset>	FindAll(Predicate<IIdAsset> predicate);
		IIdAsset		FindFirst(Predicate<IIdAsset> predicate);

		void Initialize();
		void Shutdown();
	}
}
