using System;

namespace MesaUtilities
{
    /// <summary>
    /// Marks a class whose properties are kept in server settings (see SettingDataAttribute)
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class SettingsDataObjectAttribute : Attribute
    {
    }
}
