using Newtonsoft.Json;

namespace SelriNex.Unity.Helpers
{
    public static class JsonHelper
    {
        /// <summary>
        /// Parses a JSON string to an object of the specified type.
        /// </summary>
        /// <param name="jsonString"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns>Generic type object with properties set by the JSON string</returns>
        public static T getObjectFromJson<T>(string jsonString) where T : new()
        {
            // Json.NET default settings are used. A JSON "null" input gives default(T).
            return JsonConvert.DeserializeObject<T>(jsonString);
        }

        public static string getJSONFromObject(object _object)
        {
            // Serializes with Json.NET default settings.
            return JsonConvert.SerializeObject(_object);
        }
    }
}
