using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace elbeRo.Serialization
{
	/// <summary>
	/// Base of saved records: each gets a Guid when created, which stays with it through saving
	/// and loading. A record reference tests true when it is set.
	/// </summary>
	[Serializable]
	[DataContract]
	public abstract class SerializedUnique : ISerializedUnique
	{
		[SerializeField]
		[DataMember]
		private string guid = System.Guid.NewGuid().ToString();

		[IgnoreDataMember]
		public string Guid
		{
			get { return guid; }
		}

		public static implicit operator bool(SerializedUnique unique)
		{
			return unique != null;
		}
	}
}
