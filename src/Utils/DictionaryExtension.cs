using System;
using System.Collections.Generic;
using System.Globalization;

namespace Utils
{
    public static class DictionaryExtension
    {
        /// <summary>
        /// The value under key as T: null or missing gives default(T), other types are converted
        /// (a number or a numeric string to int, a number to string...).
        /// </summary>
        public static T Field<T>(this Dictionary<string, object> json, string key)
        {
            object value;
            if (!json.TryGetValue(key, out value) || value == null)
            {
                return default(T);
            }
            if (value is T)
            {
                return (T)value;
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
