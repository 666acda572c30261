using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace elbeRo.Database
{
	/// <summary>
	/// A saved reference to an id asset: only the id is serialized; the asset is found again among
	/// the assets of type T in Resources when it is read.
	/// </summary>
	[Serializable]
	[DataContract]
	public class AssetRef<T> where T : UnityEngine.Object, IIdAsset
	{
		private static Dictionary<string, T> assetsById;

		[SerializeField]
		[DataMember]
		private string id;

		[NonSerialized]
		[IgnoreDataMember]
		private T asset;

		public AssetRef(string id)
		{
			this.id = id;
		}

		public AssetRef(T asset)
		{
			this.asset = asset;
			this.id = asset.Id;
		}

		[IgnoreDataMember]
		public string Id
		{
			get { return id; }
		}

		[IgnoreDataMember]
		public T Asset
		{
			get
			{
				if(!asset && id != null)
				{
					asset = Find(id);
				}
				return asset;
			}
		}

		private static T Find(string id)
		{
			T found;
			if(assetsById == null || !assetsById.TryGetValue(id, out found) || !found)
			{
				assetsById = new Dictionary<string, T>();
				foreach(UnityEngine.Object obj in Resources.LoadAll(string.Empty, typeof(T)))
				{
					T item = obj as T;
					if(item && item.Id != null)
					{
						assetsById[item.Id] = item;
					}
				}
				assetsById.TryGetValue(id, out found);
			}
			return found;
		}

		public static implicit operator T(AssetRef<T> assetRef)
		{
			return assetRef != null ? assetRef.Asset : null;
		}

		public static implicit operator AssetRef<T>(T asset)
		{
			return asset ? new AssetRef<T>(asset) : null;
		}
	}
}
