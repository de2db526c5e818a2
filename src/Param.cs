using System;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json;

namespace Installer.NET
{
    /// <summary>
    /// String-keyed values kept in the order they were put. ToJsonStr keeps that order, so a
    /// signature over it stays the same for the same puts.
    /// </summary>
    class Param
    {
        private OrderedDictionary values = new OrderedDictionary();

        public string this[string key]
        {
            get
            {
                return Get(key);
            }
            set
            {
                Put(key, value);
            }
        }

        public void Put(string key, string value)
        {
            values[key] = value;
        }

        public void Put(string key, Object obj)
        {
            values[key] = obj;
        }

        /// <summary>
        /// Returns null when the key is absent or its value is null. A value that is not a string
        /// is given as its JSON.
        /// </summary>
        public string Get(string key)
        {
            object value = values[key];
            if (value == null || value is string)
            {
                return (string)value;
            }
            return JsonConvert.SerializeObject(value);
        }

        public string ToJsonStr()
        {
            return JsonConvert.SerializeObject(values);
        }

        /// <summary>
        /// Gives url?k=v&amp;... in put order. Values are not encoded.
        /// </summary>
        public string FillUrlWithParams(string url)
        {
            string query = string.Join("&", values.Keys.Cast<string>().Select(key => key + "=" + Get(key)));
            return url + "?" + query;
        }
    }
}
