// Stand-in for the MiniJSON class of Prime31's P31RestKit, handing on to Newtonsoft.Json: decoding
// gives Dictionary<string, object> for objects, ArrayList for arrays (the callers cast to it) and
// double for numbers; null when the text is not JSON.
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class MiniJSON
{
	public static string jsonEncode(object json)
	{
		return JsonConvert.SerializeObject(json);
	}

	public static object jsonDecode(string json)
	{
		if (string.IsNullOrEmpty(json))
			return null;
		try
		{
			using (var reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None })
				return Plain(JToken.ReadFrom(reader));
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object Plain(JToken token)
	{
		switch (token.Type)
		{
			case JTokenType.Object:
				var dictionary = new Dictionary<string, object>();
				foreach (var property in ((JObject)token).Properties())
					dictionary[property.Name] = Plain(property.Value);
				return dictionary;
			case JTokenType.Array:
				var list = new ArrayList();
				foreach (var item in token)
					list.Add(Plain(item));
				return list;
			case JTokenType.Integer:
			case JTokenType.Float:
				return token.Value<double>();
			case JTokenType.Null:
				return null;
			default:
				return ((JValue)token).Value;
		}
	}
}
