/*
 * Holds the JSON shapes exchanged with a document-management REST service, all nested inside one
 * settings class so callers reach them as IManageSettings.TypeName. The outgoing workspace and
 * folder request types mark every property with NullValueHandling.Ignore, so a property left null
 * is dropped from the serialized body instead of being sent as null. Incoming response types wrap
 * their payload in a "data" key, sometimes as one object, sometimes as an array, and sometimes
 * with a further "results" array inside. A workspace request is filled by copying the custom
 * values out of a profile object, while a folder request embeds the profile whole.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace MesaUtilities
{
    /// <summary>
    /// IManageSettings declares no fields or properties of its own; every member is a nested type.
    /// </summary>
    [SettingsDataObject]
    public class IManageSettings
    {
        /// <summary>
        /// Token reply of a login call. JsonProperty binds the snake_case JSON names to the
        /// properties, so a C# property such as AccessToken can be renamed but the quoted name
        /// cannot. expires_in and expires_on stay strings, so a caller wanting a number or time
        /// must parse them itself and handle null when the reply omits them.
        /// </summary>
        public class IManageAPILoginResponse
        {
            [JsonProperty("access_token")]
            public string AccessToken { get; set; }
            [JsonProperty("token_type")]
            public string token_type { get; set; }
            [JsonProperty("expires_in")]
            public string expires_in { get; set; }
            [JsonProperty("expires_on")]
            public string ExpiresOn { get; set; }
            [JsonProperty("refresh_token")]
            public string RefreshToken { get; set; }
        }

        /// <summary>
        /// Wraps the discovery payload under the "data" key; a reply without that key leaves Data
        /// null.
        /// </summary>
        public class IManageAPIDiscoveryResponse
        {
            [JsonProperty("data")]
            public IManageAPIDiscoveryData Data { get; set; }
        }
        /// <summary>
        /// These properties have no NullValueHandling, so unlike IManageAPICreateWorkspaceRequest
        /// this type writes unset values out as JSON nulls, and it carries no custom values at all.
        /// </summary>
        public class IManageAPICreateWorkspace
        {
            [JsonProperty("name")]
            public string Name { get; set; }
            [JsonProperty("description")]
            public string Description { get; set; }
            [JsonProperty("default_security")]
            public string DefaultSecurity { get; set; }
        }
        /// <summary>
        /// Workspace lists arrive two levels deep, as data.results, so a caller reads Data.Results
        /// and must allow for either level being null.
        /// </summary>
        public class IManageAPIGetWorkspacesResponse
        {
            [JsonProperty("data")]
            public IManageAPIGetWorkspaceResults Data { get; set; }
        }
        public class IManageAPIGetWorkspaceResults
        {
            [JsonProperty("results")]
            public IManageAPIWorkspaceData[] Results { get; set; }
        }

        /// <summary>
        /// Body for creating a workspace. Because every property ignores nulls, only the custom
        /// values the profile actually holds, plus whatever name, description and security the
        /// caller sets, reach the JSON.
        /// </summary>
        [JsonObject]
        public class IManageAPICreateWorkspaceRequest
        {
            /// <summary>
            /// Copies custom1 through custom31 from the profile by assignment; name,
            /// default_security and description are not touched and stay null until the caller sets
            /// them. A null profile throws NullReferenceException on the first read.
            /// </summary>
            public IManageAPICreateWorkspaceRequest(IManageAPIProfile profile)
            {
                custom1 = profile.custom1;
                custom1 = profile.custom1;
                custom2 = profile.custom2;
                custom3 = profile.custom3;
                custom4 = profile.custom4;
                custom5 = profile.custom5;
                custom6 = profile.custom6;
                custom7 = profile.custom7;
                custom8 = profile.custom8;
                custom9 = profile.custom9;
                custom10 = profile.custom10;
                custom11 = profile.custom11;
                custom12 = profile.custom12;
                custom13 = profile.custom13;
                custom14 = profile.custom14;
                custom15 = profile.custom15;
                custom16 = profile.custom16;
                custom17 = profile.custom17;
                custom18 = profile.custom18;
                custom19 = profile.custom19;
                custom20 = profile.custom20;
                custom21 = profile.custom21;
                custom22 = profile.custom22;
                custom23 = profile.custom23;
                custom24 = profile.custom24;
                custom25 = profile.custom25;
                custom26 = profile.custom26;
                custom27 = profile.custom27;
                custom28 = profile.custom28;
                custom29 = profile.custom29;
                custom30 = profile.custom30;
                custom31 = profile.custom31;
            }
            [JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
            public string name { get; set; }
            [JsonProperty("default_security", NullValueHandling = NullValueHandling.Ignore)]
            public string default_security { get; set; }
            [JsonProperty("description", NullValueHandling = NullValueHandling.Ignore)]
            public string description { get; set; }
            [JsonProperty("custom1", NullValueHandling = NullValueHandling.Ignore)]
            public string custom1 { get; set; }
            [JsonProperty("custom2", NullValueHandling = NullValueHandling.Ignore)]
            public string custom2 { get; set; }
            [JsonProperty("custom3", NullValueHandling = NullValueHandling.Ignore)]
            public string custom3 { get; set; }
            [JsonProperty("custom4", NullValueHandling = NullValueHandling.Ignore)]
            public string custom4 { get; set; }
            [JsonProperty("custom5", NullValueHandling = NullValueHandling.Ignore)]
            public string custom5 { get; set; }
            [JsonProperty("custom6", NullValueHandling = NullValueHandling.Ignore)]
            public string custom6 { get; set; }
            [JsonProperty("custom7", NullValueHandling = NullValueHandling.Ignore)]
            public string custom7 { get; set; }
            [JsonProperty("custom8", NullValueHandling = NullValueHandling.Ignore)]
            public string custom8 { get; set; }
            [JsonProperty("custom9", NullValueHandling = NullValueHandling.Ignore)]
            public string custom9 { get; set; }
            [JsonProperty("custom10", NullValueHandling = NullValueHandling.Ignore)]
            public string custom10 { get; set; }
            [JsonProperty("custom11", NullValueHandling = NullValueHandling.Ignore)]
            public string custom11 { get; set; }
            [JsonProperty("custom12", NullValueHandling = NullValueHandling.Ignore)]
            public string custom12 { get; set; }
            [JsonProperty("custom13", NullValueHandling = NullValueHandling.Ignore)]
            public string custom13 { get; set; }
            [JsonProperty("custom14", NullValueHandling = NullValueHandling.Ignore)]
            public string custom14 { get; set; }
            [JsonProperty("custom15", NullValueHandling = NullValueHandling.Ignore)]
            public string custom15 { get; set; }
            [JsonProperty("custom16", NullValueHandling = NullValueHandling.Ignore)]
            public string custom16 { get; set; }
            [JsonProperty("custom17", NullValueHandling = NullValueHandling.Ignore)]
            public string custom17 { get; set; }
            [JsonProperty("custom18", NullValueHandling = NullValueHandling.Ignore)]
            public string custom18 { get; set; }
            [JsonProperty("custom19", NullValueHandling = NullValueHandling.Ignore)]
            public string custom19 { get; set; }
            [JsonProperty("custom20", NullValueHandling = NullValueHandling.Ignore)]
            public string custom20 { get; set; }
            [JsonProperty("custom21", NullValueHandling = NullValueHandling.Ignore)]
            public string custom21 { get; set; }
            [JsonProperty("custom22", NullValueHandling = NullValueHandling.Ignore)]
            public string custom22 { get; set; }
            [JsonProperty("custom23", NullValueHandling = NullValueHandling.Ignore)]
            public string custom23 { get; set; }
            [JsonProperty("custom24", NullValueHandling = NullValueHandling.Ignore)]
            public string custom24 { get; set; }
            [JsonProperty("custom25", NullValueHandling = NullValueHandling.Ignore)]
            public string custom25 { get; set; }
            [JsonProperty("custom26", NullValueHandling = NullValueHandling.Ignore)]
            public string custom26 { get; set; }
            [JsonProperty("custom27", NullValueHandling = NullValueHandling.Ignore)]
            public string custom27 { get; set; }
            [JsonProperty("custom28", NullValueHandling = NullValueHandling.Ignore)]
            public string custom28 { get; set; }
            [JsonProperty("custom29", NullValueHandling = NullValueHandling.Ignore)]
            public string custom29 { get; set; }
            [JsonProperty("custom30", NullValueHandling = NullValueHandling.Ignore)]
            public string custom30 { get; set; }
            [JsonProperty("custom31", NullValueHandling = NullValueHandling.Ignore)]
            public string custom31 { get; set; }
        }

        /// <summary>
        /// Unlike the list reply, creation returns a single workspace object directly under "data"
        /// with no "results" level.
        /// </summary>
        public class IManageAPICreateWorkspaceResponse
        {
            [JsonProperty("data")]
            public IManageAPIWorkspaceData Data { get; set; }
        }
        /// <summary>
        /// Body for creating a folder. Instead of flattening custom values as the workspace request
        /// does, it embeds the whole profile under "profile", and null trustee arrays are left out
        /// of the JSON rather than sent empty.
        /// </summary>
        [JsonObject]
        public class IManageAPICreateFolderRequest
        {
            [JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
            public string name { get; set; }
            [JsonProperty("default_security", NullValueHandling = NullValueHandling.Ignore)]
            public string default_security { get; set; }
            [JsonProperty("description", NullValueHandling = NullValueHandling.Ignore)]
            public string description { get; set; }
            [JsonProperty("profile", NullValueHandling = NullValueHandling.Ignore)]
            public IManageAPIProfile profile { get; set; }
            /// <summary>
            /// Group trustees are plain strings, while user trustees pair an id with an access
            /// level as IManageAPIUserTrustees objects.
            /// </summary>
            [JsonProperty("group_trustees", NullValueHandling = NullValueHandling.Ignore)]
            public string[] GroupTrustees { get; set; }
            [JsonProperty("user_trustees", NullValueHandling = NullValueHandling.Ignore)]
            public IManageAPIUserTrustees[] UserTrustees { get; set; }
        }
        /// <summary>
        /// access_level is kept as a string, so nothing here checks which values are allowed.
        /// </summary>
        public class IManageAPIUserTrustees
        {
            [JsonProperty("id")]
            public string Id { get; set; }
            [JsonProperty("access_level")]
            public string AccessLevel { get; set; }
        }

        /// <summary>
        /// Folder lists arrive as an array directly under "data", without the "results" level that
        /// IManageAPIGetWorkspacesResponse uses.
        /// </summary>
        public class IManageAPIWorkspaceFoldersResponse
        {
            [JsonProperty("data")]
            public IManageAPIFolderData[] Data { get; set; }
        }

        public class IManageAPIGetCustomsResponse
        {
            [JsonProperty("data")]
            public IManageAPIGetCustomsData Data { get; set; }
        }
        /// <summary>
        /// Same payload type as IManageAPIGetCustomsResponse, but a search yields an array of it
        /// under "data" instead of a single object.
        /// </summary>
        public class IManageAPISearchCustomsResponse
        {
            [JsonProperty("data")]
            public IManageAPIGetCustomsData[] Data { get; set; }
        }
        /// <summary>
        /// Tree node for folders: isRoot, parentId and parentName place a node, and subFolders
        /// holds its children. With no JsonProperty attributes, its camelCase names serialize
        /// exactly as written.
        /// </summary>
        public class IManageFolder
        {
            public string id { get; set; }
            public string name { get; set; }
            public bool isRoot { get; set; }
            public string parentId { get; set; }
            public string parentName { get; set; }
            /// <summary>
            /// Starts null, so code that adds children must create the list first.
            /// </summary>
            public List<IManageFolder> subFolders { get; set; }
        }
        /// <summary>
        /// Wraps an array of field-to-custom pairs under "data".
        /// </summary>
        public class IManageCustomsSave
        {
            [JsonProperty("data")]
            public IManageCustomsMap[] Data { get; set; }
        }
        /// <summary>
        /// Pairs a numeric cbfield with a custom name. Because CBField is an int, a JSON value that
        /// cannot convert to an integer makes deserialization fail.
        /// </summary>
        public class IManageCustomsMap
        {
            [JsonProperty("cbfield")]
            public int CBField { get; set; }
            [JsonProperty("custom")]
            public string Custom { get; set; }
        }
        /// <summary>
        /// Template lists use the data.results nesting; each result keeps only id and name, and any
        /// other fields in the reply are dropped on deserialization.
        /// </summary>
        public class IManageAPIGetTemplateResponse
        {
            [JsonProperty("data")]
            public IManageAPIGetTemplateData Data { get; set; }
        }
        public class IManageAPIGetTemplateData
        {
            [JsonProperty("results")]
            public IManageAPIGetTemplateResults[] results { get; set; }
        }
        public class IManageAPIGetTemplateResults
        {
            [JsonProperty("id")]
            public string id { get; set; }
            [JsonProperty("name")]
            public string name { get; set; }
        }
        /// <summary>
        /// Dialog token reply: the token is read from data.dialog_token, so a caller reaches it as
        /// Data.DialogToken and gets null if either level is missing.
        /// </summary>
        public class IManageAPIGetDialogTokenResponse
        {
            [JsonProperty("data")]
            public ImangeDialogTokenData Data { get; set; }
        }
        public class ImangeDialogTokenData
        {
            [JsonProperty("dialog_token")]
            public string DialogToken { get; set; }
        }
    }
}
