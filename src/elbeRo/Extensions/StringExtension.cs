using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace elbeRo.Extensions
{
	public static class StringExtension
	{
		/// <summary>
		/// Replaces every key of the dictionary (written with its braces, e.g. "{DAY}") by its value.
		/// </summary>
		public static string Substitute(this string text, Dictionary<string, string> substitutions)
		{
			if(text == null)
			{
				return null;
			}
			foreach(KeyValuePair<string, string> substitution in substitutions)
			{
				text = text.Replace(substitution.Key, substitution.Value);
			}
			return text;
		}

		public static string Substitute(this string text, string token, string value)
		{
			return text == null ? null : text.Replace(token, value);
		}

		/// <summary>
		/// The text without /* */ comments and without what follows //, trimmed.
		/// </summary>
		public static string StripComments(this string text)
		{
			if(string.IsNullOrEmpty(text))
			{
				return text;
			}
			text = Regex.Replace(text, @"/\*.*?\*/", string.Empty, RegexOptions.Singleline);
			int lineComment = text.IndexOf("//", StringComparison.Ordinal);
			if(lineComment >= 0)
			{
				text = text.Substring(0, lineComment);
			}
			return text.Trim();
		}

		public static bool ContainsIgnoreCase(this string text, string value)
		{
			return text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
		}
	}
}
