using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// A list of keys and values, such as the parameters of a request
    /// </summary>
    public class CBKeyValuePairCollection : List<CBKeyValuePair>
    {
        public CBKeyValuePairCollection()
        {
        }

        public CBKeyValuePairCollection(IEnumerable<CBKeyValuePair> pairs) : base(pairs ?? new CBKeyValuePair[0])
        {
        }

        public void Add(string key, string value)
        {
            Add(new CBKeyValuePair() { Key = key, Value = value });
        }

        /// <summary>
        /// Adds the value of a field, keyed by its field id
        /// </summary>
        public void Add(int objectType, int itemType, string value)
        {
            Add(NorleNiaBase.GetFieldId(objectType, itemType), value);
        }
    }
}
