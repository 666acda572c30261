using Newtonsoft.Json;

namespace elbeRo.Serialization
{
	/// <summary>
	/// Turns objects into strings and back for sending and storing (JSON).
	/// </summary>
	public static class CustomSerializer
	{
		public static string SerializeToString(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		public static T DeserializeFromString<T>(string data)
		{
			return string.IsNullOrEmpty(data) ? default(T) : JsonConvert.DeserializeObject<T>(data);
		}
	}
}
