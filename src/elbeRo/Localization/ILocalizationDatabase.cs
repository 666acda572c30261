/*
 * Localized text lookup, where strings are fetched by id and language, with plural variants, an
 * emptiness check, the list of all languages and predicate searches over ids. FindAllIds adds its
 * matches to a list the caller supplies.
 */
using System;
using System.Collections.Generic;

namespace elbeRo.Localization
{
	public interface ILocalizationDatabase
	{
		bool					IsInitialized		{ get; }
		LocalizationOptions		Options				{ get; }
		
		void				Initialize();
		string[]			GetAllLanguages();
		string				GetString(string id, string language);
		string				GetPluralString(string id, string language);
		bool				IsNullOrEmpty(string id, string language);
		string				FindFirstId(Predicate<string> predicate);
		void				FindAllIds(IList<string> result, Predicate<string> predicate);
	}
}
