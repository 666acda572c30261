/*
 * An in-memory, enumerable collection of records keyed by the Guid string that ISerializedUnique
 * requires. Add and both Remove overloads report their outcome as a bool. Records can be fetched
 * by Guid or matched by predicate. One FindAll overload fills a list the caller supplies instead
 * of returning a new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using elbeRo.Serialization;

namespace elbeRo.Database
{
	public interface IRuntimeDatabase<RecordType> : IEnumerable<RecordType> where RecordType : ISerializedUnique
	{
		RecordType[]			ToArray();

		bool					Add(RecordType record);
		bool					Remove(RecordType record);
		bool					Remove(string guid);
		bool					TryGetByGUID(string guid, out RecordType record);
		RecordType				GetByGUID(string guid);
		int						CountAll(Predicate<RecordType> predicate);
		void					Clear();
		RecordType				FindFirst(Predicate<RecordType> predicate);
		List<RecordType>		FindAll(Predicate<RecordType> predicate);
		void					FindAll(IList<RecordType> list, Predicate<RecordType> predicate);
	}
}
