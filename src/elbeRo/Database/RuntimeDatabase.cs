/*
 * Keeps a serializable list of records, each found by its Guid, and makes sure the list exists
 * after deserialization. Add refuses duplicates by Guid, but Remove(record) matches by equality.
 * All lookups are linear scans in list order, so the first match wins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using elbeRo.Serialization;

namespace elbeRo.Database
{
	/// <summary>
	/// A saved collection of records, each found by its Guid.
	/// </summary>
	[Serializable]
	[DataContract]
	public class RuntimeDatabase<RecordType> : IRuntimeDatabase<RecordType> where RecordType : ISerializedUnique
	{
		[SerializeField]
		[DataMember]
		private List<RecordType> records = new List<RecordType>();

		public RuntimeDatabase()
		{
		}

		public RuntimeDatabase(RuntimeDatabase<RecordType> rhs)
		{
			// Only the list is new, so adding or removing in one database leaves the other
			// unchanged.
			records = new List<RecordType>(rhs.records);
		}

		[OnDeserialized]
		private void OnDeserializedRecords(StreamingContext context)
		{
			// DataContract deserialization skips field initializers, so saved data without a list
			// leaves records null and every other member would fail.
			if(records == null)
			{
				records = new List<RecordType>();
			}
		}

		public int Count
		{
			get { return records.Count; }
		}

		public void ForEach(Action<RecordType> action)
		{
			records.ForEach(action);
		}

		public RecordType[] ToArray()
		{
			return records.ToArray();
		}

		/// <summary>
		/// Adds the record unless one with the same Guid is already there.
		/// </summary>
		public virtual bool Add(RecordType record)
		{
			RecordType existing;
			// Rejects null and any Guid already present: adding a record with Guid "a" twice
			// returns true, then false. Each Add scans the list, so adding n records costs O(n²).
			if(record == null || TryGetByGUID(record.Guid, out existing))
			{
				return false;
			}
			records.Add(record);
			return true;
		}

		public virtual bool Remove(RecordType record)
		{
			// Matches by Equals, not by Guid, and removes only the first equal entry.
			return records.Remove(record);
		}

		public bool Remove(string guid)
		{
			RecordType record;
			// Finds the first record with that Guid, then removes it through the virtual Remove,
			// so overrides apply here too.
			return TryGetByGUID(guid, out record) && Remove(record);
		}

		public bool TryGetByGUID(string guid, out RecordType record)
		{
			record = records.Find(r => r.Guid == guid);
			return record != null;
		}

		public RecordType GetByGUID(string guid)
		{
			RecordType record;
			TryGetByGUID(guid, out record);
			return record;
		}

		public int CountAll(Predicate<RecordType> predicate)
		{
			return records.FindAll(predicate).Count;
		}

		public void Clear()
		{
			records.Clear();
		}

		public RecordType FindFirst(Predicate<RecordType> predicate)
		{
			return records.Find(predicate);
		}

		public List<RecordType> FindAll(Predicate<RecordType> predicate)
		{
			return records.FindAll(predicate);
		}

		/// <summary>
		/// Appends to the caller's list without clearing it first.
		/// </summary>
		public void FindAll(IList<RecordType> list, Predicate<RecordType> predicate)
		{
			foreach(RecordType record in records)
			{
				if(predicate(record))
				{
					list.Add(record);
				}
			}
		}

		public IEnumerator<RecordType> GetEnumerator()
		{
			return records.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
