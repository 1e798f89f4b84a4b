using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// A list of keys and values, such as the parameters of a request
    /// </summary>
    public class CBKeyValuePairCollection : List<CBKeyValuePair>
    {
        public void Add(string key, string value)
        {
            Add(new CBKeyValuePair() { Key = key, Value = value });
        }
    }
}
