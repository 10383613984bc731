/*
 * Adds a chainable setter to JObject that converts any value through JToken.FromObject.
 */
using Newtonsoft.Json.Linq;

namespace DordaVik.Business.Helper
{
    public static class JObjectExtension
    {
        /// <summary>
        /// 设置（或覆盖）一个属性并返回该对象，便于连写
        /// </summary>
        public static JObject Extend(this JObject jo, string key, object value)
        {
            // Null becomes an explicit JSON null, and an existing key is overwritten; JObject.Add
            // would throw on a duplicate key.
            jo[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            return jo;
        }
    }
}
