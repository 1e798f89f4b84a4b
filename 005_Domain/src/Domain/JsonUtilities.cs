/*
 * Walks a Json.NET token down a path of property names and returns the token, its children or a
 * typed value, giving null or default(T) when any step is missing.
 */
using MesaUtilities;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Domain
{
    public class JsonUtilities
    {
        /// <summary>
        /// Gives default(T) for a missing path; otherwise Value&lt;T&gt; converts the token that
        /// was found.
        /// </summary>
        public static T GetJsonValue<T>(JToken token, params string[] keys)
        {
            JToken value = GetJsonToken(token, keys);
            if (value != null)
            {
                return value.Value<T>();
            }
            return default(T);
        }

        /// <summary>
        /// Gives null, not an empty list, when the path is missing.
        /// </summary>
        public static List<JToken> GetJsonTokenList(JToken token, params string[] keys)
        {
            JToken tkn = GetJsonToken(token, keys);
            if (tkn != null)
            {
                return tkn.Children().ToList();
            }
            return null;
        }

        public static JToken GetJsonToken(JToken token, params string[] keys)
        {
            JToken result = token;
            if (token != null)
            {
                // Null or empty keys return the starting token itself.
                if (!NorleNiaBase.CollectionIsNullOrEmpty(keys))
                {
                    for (int i = 0; i < keys.Length; i++)
                    {
                        // Each key indexes the previous result, and the first missing key ends the
                        // walk with null.
                        result = result[keys[i]];
                        if (result == null)
                        {
                            return null;
                        }
                    }
                }
            }
            return result;
        }
    }
}
