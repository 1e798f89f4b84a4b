namespace Torlaro
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// Serializable JSON Dictionary for Flutter
    /// </summary>
    [DataContract(Namespace = "www.Torlaro.com")]
    public class JsonDictionaryForFlutter
    {
        /// <summary>
        /// Unlike JsonDictionary, the entries are serialized nested under a member named
        /// Dictionary. Assigning null through the public setter makes Count, Keys, the indexer and
        /// Add throw.
        /// </summary>
        [DataMember]
        public Dictionary<string, object> Dictionary { get; set;  }

        /// <summary>
        /// JsonDictionary - Constructor
        /// </summary>
        public JsonDictionaryForFlutter()
        {
            // The data contract serializer does not run this constructor when deserializing, so
            // afterwards the property holds only what the payload supplied.
            Dictionary = new Dictionary<string, object>();
        }
        
        /// <summary>
        /// Count - Getter
        /// </summary>
        public int Count { get { return Dictionary.Count; } }
        
        /// <summary>
        /// Keys - Getter
        /// </summary>
        public Dictionary<string,object>.KeyCollection Keys { get { return Dictionary.Keys; } }
        
        /// <summary>
        /// [Index] 
        /// </summary>
        public object this[string key] { get { return Dictionary[key]; } set { Dictionary[key] = value; } }
        
        /// <summary>
        /// Add
        /// </summary>
        public void Add(string key, object value) { Dictionary.Add(key, value); }
    }
}
