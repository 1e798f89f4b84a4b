/*
 * Json.NET target for a discovery response: JsonProperty maps snake_case keys such as auth_status
 * and dms_version onto properties. The app, user, versions and work objects each deserialize into
 * their own types, and capabilities arrive as a string array.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace MesaUtilities
{
    [SettingsDataObject()]
    public class IManageAPIDiscoveryData
    {
        [JsonProperty("app")]
        public IManageDiscoveryDataApp App { get; set; }
        [JsonProperty("auth_status")]
        public String AuthStatus { get; set; }
        [JsonProperty("capabilities")]
        public String[] Capabilities { get; set; }
        [JsonProperty("dms_version")]
        public String DmsVersion { get; set; }
        [JsonProperty("user")]
        public IManageDiscoveryDataUser User { get; set; }
        [JsonProperty("versions")]
        public IManageDiscoveryDataVersions[] Versions { get; set; }
        [JsonProperty("work")]
        public IManageDiscoveryDataWork Work { get; set; }
    }

    /// <summary>
    /// Only the app's id is mapped; Json.NET's default settings ignore any other keys in that
    /// object.
    /// </summary>
    public class IManageDiscoveryDataApp
    {
        [JsonProperty("id")]
        public String Id { get; set; }
    }
}
