using UnityEngine;

namespace elbeRo.Database
{
	/// <summary>
	/// A ScriptableObject asset with a stable id, by which databases and AssetRefs find it.
	/// </summary>
	public abstract class IdAsset : ScriptableObject, IIdAsset
	{
		[SerializeField]
		private string id;

		public string Id
		{
			get { return id; }
		}
	}
}
