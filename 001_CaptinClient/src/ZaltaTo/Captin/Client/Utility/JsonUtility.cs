/*
 * Newtonsoft JSON helpers. Serialize and the Type-based Deserialize use camel-case property names,
 * while the generic Deserialize uses default settings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Client.Utility
{
    [Preserve(AllMembers = true)]
    public static class JsonUtility
    {
        public static T Deserialize<T>(string jsonData)
        {
            // HttpRepository uses this overload to fill ApiResult.Data.
            return (T)JsonConvert.DeserializeObject(jsonData, typeof(T));
        }

        public static string Serialize<T>(T entity)
        {
            JsonSerializerSettings cerealizationSetting = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };

            // For example, a property AuthToken is written as "authToken".
            return JsonConvert.SerializeObject(entity, cerealizationSetting);
        }

        public static object Deserialize(string jsonData, Type t)
        {
            JsonSerializerSettings cerealizationSetting = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };

            // Returns object, so callers cast the result to t themselves.
            return JsonConvert.DeserializeObject(jsonData, t, cerealizationSetting);
        }
    }
}
