/*
 * Thin wrappers over Newtonsoft.Json's JsonConvert with default settings. They turn JSON text into
 * a typed object and any object back into JSON text.
 */
using Newtonsoft.Json;

namespace Common
{
    /// <summary>
    /// JSON与对象互转
    /// </summary>
    public static class JsonToDictionary
    {
        public static T JsonToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string ObjectToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
