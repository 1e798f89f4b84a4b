/*
 * Extends GlobalSettings with two extra fields and can be built from an existing GlobalSettings by
 * copying its property values through reflection.
 */
using MesaUtilities;
using Newtonsoft.Json;
using System.Reflection;
using System.Web;

namespace Models
{
    public class GlobalSettingsModel : GlobalSettings
    {
        public bool UserHasSupernovaEmailing { get; set; }
        public string SupernovaUrl { get; set; }

        public GlobalSettingsModel()
        {

        }

        /// <summary>
        /// For each public property of the source's runtime type, sets the same-named property here
        /// if it has a setter. Values are assigned as they are, so reference-typed settings are
        /// shared. A null source leaves every property at its default.
        /// </summary>
        public GlobalSettingsModel(GlobalSettings settings)
        {
            if(settings != null)
            {
                var providedSettingsProps = settings.GetType().GetProperties();
                foreach(PropertyInfo prop in providedSettingsProps)
                {
                    PropertyInfo propInfoInCurrent = this.GetType().GetProperty(prop.Name);
                    if(propInfoInCurrent.SetMethod != null)
                    {
                        propInfoInCurrent.SetValue(this, prop.GetValue(settings, null), null);
                    }
                }
            }
        }
    }
}
