/*
 * Typed reads from a decoded JSON object: a missing or null entry reads as the type's default, and a
 * JSON number converts to whichever numeric type is asked for.
 */
using System;
using System.Collections.Generic;

namespace ObriTro
{
    public class DictionaryExtended
    {
        private readonly Dictionary<string, object> m_data;

        /// <summary>
        /// A null dictionary reads as an empty one.
        /// </summary>
        public DictionaryExtended(Dictionary<string, object> data)
        {
            m_data = data ?? new Dictionary<string, object>();
        }

        /// <summary>
        /// The entry as T: as it is when it already is a T, else converted (numbers, booleans,
        /// strings, enums); default(T) when absent, null or not convertible.
        /// </summary>
        public T Get<T>(string key)
        {
            object value;
            if (key == null || !m_data.TryGetValue(key, out value) || value == null)
            {
                return default(T);
            }
            if (value is T)
            {
                return (T)value;
            }
            try
            {
                Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (type.IsEnum)
                {
                    return (T)Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
                }
                if (value is IConvertible)
                {
                    return (T)Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
            }
            return default(T);
        }
    }
}
