namespace MesaUtilities
{
    /// <summary>
    /// A key and its value, such as a field id and the value to save in it
    /// </summary>
    public class CBKeyValuePair
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public CBKeyValuePair()
        {
        }

        public CBKeyValuePair(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
