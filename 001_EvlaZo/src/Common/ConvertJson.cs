using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvlaZo.Common
{
    public class ConvertJson
    {
        /// <summary>
        /// The JSON array as a list of T; an empty list for an empty text or a JSON null.
        /// </summary>
        public static List<T> DeserializeJsonToList<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return new List<T>();
            }
            return JsonConvert.DeserializeObject<List<T>>(json) ?? new List<T>();
        }
    }
}
