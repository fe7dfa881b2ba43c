#region

using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

#endregion

// ReSharper disable once CheckNamespace
namespace DALTEDOR.Core
{
    /// <summary>
    /// Ответы веб-сервисов в JSON: пары "имя - значение" становятся свойствами объекта.
    /// </summary>
    public static class JsonHelper
    {
        public static string ToJson(IEnumerable<KeyValuePair<string, object>> values)
        {
            var obj = new Dictionary<string, object>();
            foreach (var value in values)
                obj[value.Key] = value.Value;
            return JsonConvert.SerializeObject(obj);
        }

        public static string ToJson(IEnumerable<Pair<string, object>> values)
        {
            return ToJson(values.Select(e => new KeyValuePair<string, object>(e.FirstValue, e.SecondValue)));
        }
    }
}
