using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Torlaro
{
    /// <summary>
    /// Serializable JSON Dictionary
    /// </summary>
    [System.Serializable]
    public class JsonDictionary : ISerializable
    {
        private Dictionary<string, object> _dictionary;
        
        /// <summary>
        /// JsonDictionary - Constructor
        /// </summary>
        public JsonDictionary() { _dictionary = new Dictionary<string, object>(); }
        
        /// <summary>
        /// JsonDictionary - Constructor factory method
        /// </summary>
        public JsonDictionary(SerializationInfo info, StreamingContext context) : this()
        {
        }
        
        /// <summary>
        /// Count - Getter
        /// </summary>
        public int Count { get { return _dictionary.Count; } }
        
        /// <summary>
        /// Keys - Getter
        /// </summary>
        public Dictionary<string,object>.KeyCollection Keys { get { return _dictionary.Keys; } }
        
        /// <summary>
        /// [Index] 
        /// </summary>
        public object this[string key] { get { return _dictionary[key]; } set { _dictionary[key] = value; } }
        
        /// <summary>
        /// Add
        /// </summary>
        public void Add(string key, object value) { _dictionary.Add(key, value); }

        /// <summary>
        /// ContainsKey
        /// </summary>
        public bool ContainsKey(string key) { return _dictionary.ContainsKey(key); }
        
        /// <summary>
        /// Remove
        /// </summary>
        public bool Remove(string key) { return _dictionary.Remove(key); }

        /// <summary>
        /// ChangeKey
        /// </summary>
        public void ChangeKey(string oldKey, string newKey)
        {
            // Does nothing when oldKey is absent. The entry is removed before it is re-added, so
            // if newKey already exists, Add throws ArgumentException and the value under oldKey is
            // lost. Renaming a key to itself keeps the value.
            if (ContainsKey(oldKey))
            {
                object value = this[oldKey];
                Remove(oldKey);
                Add(newKey, value);
            }
        }

        /// <summary>
        /// GetObjectData
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Each entry becomes a separate named value, so the dictionary serializes as a flat
            // object whose members are its keys, not as a list of key/value pairs.
            foreach (string key in _dictionary.Keys)
            info.AddValue(key, _dictionary[key]);
        }
    }
}
