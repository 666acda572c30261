using System.Runtime.Serialization;
using UnityEngine;
using elbeRo.Serialization;

namespace CYVATRA.Database
{
	/// <summary>
	/// Represents a reference to another record stored in the database.
	/// </summary>
	[System.Serializable]
	[DataContract]
	public abstract class AbstractRecordRef<T> where T : SerializedUnique
	{
		#region FIELDS
		/// <summary>
		/// The Guid of the <see cref="T"/> we're referring to. 
		/// Used to look up the correct <see cref="T"/> record via <see cref="FindRecord"/>
		/// </summary>
		[SerializeField]
		[DataMember]
		private string guid;

		/// <summary>
		/// A cached record based on the stored <see cref="Guid"/>
		/// </summary>
		/// <remarks>
		/// We need to be able to clear this when the database is re-synced later. 
		/// Therefore, no direct access from the outside is allowed
		/// </remarks>
		[System.NonSerialized]
		[IgnoreDataMember]
		private T record;
		#endregion

		#region CONSTRUCTORS
		/// <summary>
		/// Initialises a new <see cref="AbstractRecordRef{T}" /> instance based on a <see cref="T" />.
		/// </summary>
		public AbstractRecordRef(T record)
		{
			this.Record = record;
		}
		
		/// <summary>
		/// Initialises a new <see cref="AbstractRecordRef{T}" /> instance based on a <see cref="T.Guid" />.
		/// </summary>
		public AbstractRecordRef(string guid)
		{
			this.Guid = guid;
		}

		public AbstractRecordRef() {}

		#endregion

		#region METHODS

		/// <summary>
		/// Finds a record by its guid. Used to retrieve the record we want to reference to.
		/// </summary>
		protected abstract T FindRecord(string guid);
		#endregion


		#region PROPERTIES
		/// <summary>
		/// Gets or sets the <see cref="T"/> record we're referring to.
		/// </summary>
		[IgnoreDataMember]
		public T Record
		{
			get
			{
				// Looks the record up only when the getter is first read, and looks again while
				// the lookup keeps returning null.
				if (this.record == null && this.guid != null)
				{
					this.record = FindRecord(this.guid);
				}
				return this.record;
			}
			set
			{
				// Null clears both fields, so a null record never leaves a stale guid behind.
				if (value == null)
				{
					this.record = null;
					this.guid = null;
				}
				else
				{
					this.record = value;
					this.guid = this.record.Guid;
				}
			}
		}

		/// <summary>
		/// Gets or sets the guid of the record we're referring to.
		/// </summary>
		[IgnoreDataMember]
		public string Guid
		{
			get
			{
				return this.guid;
			}
			set
			{
				// Changing the guid drops the cached record, so the next read looks up the new
				// guid.
				this.guid = value;
				this.record = null;
			}
		}
		#endregion

		#region OVERRIDES
		/// <summary>
		/// Compares object references, not guids: two refs to the same guid are still unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
			var recordRef =  obj as AbstractRecordRef<T>;

			if (recordRef == null)
			{
				return false;
			}
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public bool Equals(AbstractRecordRef<T> reference)
		{
			return base.Equals(reference);
		}
		#endregion
	}
}
