using System;

namespace MesaUtilities
{
    /// <summary>
    /// Names the server setting that a property of a settings data object is kept in
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class SettingDataAttribute : Attribute
    {
        public string Key { get; private set; }

        public SettingDataAttribute(string key)
        {
            Key = key;
        }
    }
}
