// Stand-in for the product's CB server (the real server is not rebuilt).
// The wire format: the CBAPIRequest JSON the client posts and the CBAPIResponse JSON it reads back
// (see shared/notes/client.md 3.2 and 3.5).

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    /// <summary>Error codes the stand-in answers with.</summary>
    public static class ErrorCodes
    {
        /// <summary>MesaException.ValidationError: parms[0] holds an array of ValidationError DTOs.</summary>
        public const int ValidationError = 1;
        public const int InvalidLogin = 2;
        public const int NotFound = 3;
        /// <summary>The session is unknown or closed; ErrorText is exactly "User not logged in.".</summary>
        public const int NotLoggedIn = 52;
        /// <summary>No handler for the RequestMethod.</summary>
        public const int MethodNotHandled = 1000;
        /// <summary>The request body could not be read.</summary>
        public const int MalformedRequest = 1001;
        /// <summary>A parameter has the wrong type or is missing.</summary>
        public const int BadParameter = 1002;
        /// <summary>A handler failed unexpectedly.</summary>
        public const int InternalError = 1003;

        public const string NotLoggedInText = "User not logged in.";
        public const string MethodNotHandledPrefix = "Method not handled by the CB server stand-in: ";
    }

    /// <summary>Thrown by a handler to answer with ErrorCode/ErrorText (and optional parms).</summary>
    public class CBServerException : Exception
    {
        public int ErrorCode { get; }
        public JToken[] Parms { get; }

        public CBServerException(int errorCode, string errorText, params JToken[] parms) : base(errorText)
        {
            ErrorCode = errorCode;
            Parms = parms ?? new JToken[0];
        }

        /// <summary>ErrorCode 1 with parms[0] = one ValidationError DTO per message (the client throws ValidationException).</summary>
        public static CBServerException Validation(IEnumerable<string> messages)
        {
            var list = messages.ToList();
            var errors = new JArray(list.Select(_ => (JToken)Wire.Dto("ValidationError", "MesaUtilities")));
            return new CBServerException(ErrorCodes.ValidationError, "Validation failed: " + string.Join(" ", list), errors);
        }
    }

    /// <summary>One parsed request, as handed to a handler.</summary>
    public class RequestContext
    {
        public string RequestMethod { get; set; }
        /// <summary>Login, Get, Set, Run, Admin or Logout.</summary>
        public string RequestType { get; set; }
        public Guid SessionId { get; set; }
        public string AuthToken { get; set; }
        public JArray Parms { get; set; } = new JArray();
        /// <summary>The open session of the request, when it carries one.</summary>
        public StoredSession Session { get; set; }
        public CBStore Store { get; set; }

        public int Count => Parms.Count;

        public bool IsLoginType => string.Equals(RequestType, "Login", StringComparison.OrdinalIgnoreCase);

        /// <summary>Parameter i, or null when missing or JSON null.</summary>
        public JToken Arg(int i)
        {
            if (i < 0 || i >= Parms.Count) return null;
            var t = Parms[i];
            return t == null || t.Type == JTokenType.Null || t.Type == JTokenType.Undefined ? null : t;
        }

        public string String(int i)
        {
            var t = Arg(i);
            if (t == null) return null;
            if (t.Type == JTokenType.String) return (string)t;
            if (t.Type == JTokenType.Object || t.Type == JTokenType.Array) return t.ToString(Formatting.None);
            return Convert.ToString(((JValue)t).Value, CultureInfo.InvariantCulture);
        }

        public int? Int(int i)
        {
            var t = Arg(i);
            if (t == null) return null;
            if (t.Type == JTokenType.Integer) return (int)t;
            if (t.Type == JTokenType.Float) return (int)(double)t;
            if (t.Type == JTokenType.String && int.TryParse((string)t, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v)) return v;
            throw new CBServerException(ErrorCodes.BadParameter, $"{RequestMethod}: parameter {i} is not an integer: {t.ToString(Formatting.None)}");
        }

        public int RequiredInt(int i) =>
            Int(i) ?? throw new CBServerException(ErrorCodes.BadParameter, $"{RequestMethod}: parameter {i} (integer) is missing.");

        public bool Bool(int i, bool defaultValue = false)
        {
            var t = Arg(i);
            if (t == null) return defaultValue;
            if (t.Type == JTokenType.Boolean) return (bool)t;
            if (t.Type == JTokenType.Integer) return (long)t != 0;
            if (t.Type == JTokenType.String && bool.TryParse((string)t, out var b)) return b;
            throw new CBServerException(ErrorCodes.BadParameter, $"{RequestMethod}: parameter {i} is not a boolean: {t.ToString(Formatting.None)}");
        }

        /// <summary>Parameter i as a Guid; null when missing, empty or all zeros.</summary>
        public Guid? Guid(int i)
        {
            var s = String(i);
            if (string.IsNullOrWhiteSpace(s)) return null;
            if (!System.Guid.TryParse(s, out var g))
                throw new CBServerException(ErrorCodes.BadParameter, $"{RequestMethod}: parameter {i} is not a Guid: {s}");
            return g == System.Guid.Empty ? (Guid?)null : g;
        }

        public Guid RequiredGuid(int i) =>
            Guid(i) ?? throw new CBServerException(ErrorCodes.BadParameter, $"{RequestMethod}: parameter {i} (Guid) is missing.");
    }

    /// <summary>Reading requests and writing replies.</summary>
    public static class Wire
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly Regex MsDate = new Regex(@"^/Date\((-?\d+)([+-]\d{4})?\)/$", RegexOptions.Compiled);

        /// <summary>Parses a CBAPIRequest body. Dates stay strings (DateParseHandling.None).</summary>
        public static RequestContext ParseRequest(string body)
        {
            JObject root;
            using (var reader = new JsonTextReader(new StringReader(body)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal })
            {
                root = JObject.Load(reader);
            }

            var ctx = new RequestContext
            {
                RequestMethod = (string)root["RequestMethod"],
                AuthToken = (string)root["AuthToken"],
            };

            var rt = root["RequestType"];
            if (rt != null && rt.Type == JTokenType.Integer)
            {
                // The enum's numbers (Domain.RequestType), in case a client sends it as a number.
                var names = new Dictionary<int, string> { { 1, "Login" }, { 2, "Get" }, { 3, "Set" }, { 4, "Run" }, { 5, "Admin" }, { 6, "Logout" } };
                ctx.RequestType = names.TryGetValue((int)rt, out var n) ? n : ((int)rt).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                ctx.RequestType = rt == null || rt.Type == JTokenType.Null ? "Get" : (string)rt;
            }

            var sid = (string)root["SessionId"];
            ctx.SessionId = System.Guid.TryParse(sid ?? "", out var g) ? g : System.Guid.Empty;

            var parms = root["RequestParameters"]?["parms"];
            ctx.Parms = parms as JArray ?? new JArray();
            return ctx;
        }

        /// <summary>A DTO for a reply slot: "__type":"Name:#Namespace" first, then the members in the given order.</summary>
        public static JObject Dto(string className, string clrNamespace, params (string Name, object Value)[] members)
        {
            var o = new JObject { { "__type", className + ":#" + clrNamespace } };
            foreach (var (name, value) in members)
            {
                o.Add(name, ToToken(value, inDto: true));
            }
            return o;
        }

        /// <summary>
        /// A value for a reply slot: Guids and dates as strings (dates ISO yyyy-MM-ddTHH:mm:ss), numbers, bools, null,
        /// arrays as plain arrays. Inside a DTO (inDto) a DateTime becomes "\/Date(ms)\/".
        /// </summary>
        public static JToken ToToken(object value, bool inDto = false)
        {
            switch (value)
            {
                case null: return JValue.CreateNull();
                case JToken t: return t;
                case Guid g: return new JValue(g.ToString());
                case DateTime d: return new JValue(inDto ? MsDateString(d) : IsoDate(d));
                case string s: return new JValue(s);
                case byte[] bytes: return new JArray(bytes.Select(b => (JToken)new JValue((int)b)));
                case Enum e: return new JValue(Convert.ToInt32(e, CultureInfo.InvariantCulture));
                case System.Collections.IEnumerable list:
                    return new JArray(list.Cast<object>().Select(x => ToToken(x, inDto)));
                default: return JToken.FromObject(value);
            }
        }

        public static string IsoDate(DateTime d) => d.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

        /// <summary>"/Date(ms)/" (written on the wire as "\/Date(ms)\/").</summary>
        public static string MsDateString(DateTime d)
        {
            var utc = d.Kind == DateTimeKind.Local ? d.ToUniversalTime() : DateTime.SpecifyKind(d, DateTimeKind.Utc);
            var ms = (long)(utc - Epoch).TotalMilliseconds;
            return "/Date(" + ms.ToString(CultureInfo.InvariantCulture) + ")/";
        }

        /// <summary>Writes {"ErrorCode":n,"ErrorText":...,"RequestParameters":{"parms":[...]}} keeping property order.</summary>
        public static string WriteResponse(int errorCode, string errorText, IEnumerable<JToken> parms)
        {
            var sb = new StringBuilder();
            using (var sw = new StringWriter(sb, CultureInfo.InvariantCulture))
            using (var w = new JsonTextWriter(sw) { Formatting = Formatting.None, DateFormatHandling = DateFormatHandling.MicrosoftDateFormat, DateTimeZoneHandling = DateTimeZoneHandling.Utc })
            {
                w.WriteStartObject();
                w.WritePropertyName("ErrorCode");
                w.WriteValue(errorCode);
                w.WritePropertyName("ErrorText");
                if (string.IsNullOrEmpty(errorText)) w.WriteNull(); else w.WriteValue(errorText);
                w.WritePropertyName("RequestParameters");
                w.WriteStartObject();
                w.WritePropertyName("parms");
                w.WriteStartArray();
                foreach (var p in parms ?? Enumerable.Empty<JToken>())
                {
                    WriteToken(w, p ?? JValue.CreateNull());
                }
                w.WriteEndArray();
                w.WriteEndObject();
                w.WriteEndObject();
            }
            return sb.ToString();
        }

        // Writes a token; in objects "__type" goes first, and "/Date(ms)/" strings are written as "\/Date(ms)\/"
        // (the form DataContractJsonSerializer reads into a DateTime member).
        private static void WriteToken(JsonWriter w, JToken token)
        {
            switch (token)
            {
                case JObject o:
                    w.WriteStartObject();
                    var typeHint = o.Property("__type");
                    if (typeHint != null)
                    {
                        w.WritePropertyName("__type");
                        WriteToken(w, typeHint.Value);
                    }
                    foreach (var p in o.Properties())
                    {
                        if (p.Name == "__type") continue;
                        w.WritePropertyName(p.Name);
                        WriteToken(w, p.Value);
                    }
                    w.WriteEndObject();
                    break;
                case JArray a:
                    w.WriteStartArray();
                    foreach (var item in a) WriteToken(w, item);
                    w.WriteEndArray();
                    break;
                case JValue v when v.Type == JTokenType.String && MsDate.IsMatch((string)v):
                    w.WriteRawValue("\"" + ((string)v).Replace("/", "\\/") + "\"");
                    break;
                default:
                    token.WriteTo(w);
                    break;
            }
        }

        /// <summary>
        /// Splits a wire field id "objectType:itemType" (e.g. "1001:1026"); a bare "itemType" takes the given object type.
        /// Returns false when it is neither form.
        /// </summary>
        public static bool TryParseFieldId(string fieldId, int defaultObjectType, out int objectType, out int itemType)
        {
            objectType = defaultObjectType;
            itemType = 0;
            if (string.IsNullOrWhiteSpace(fieldId)) return false;
            var parts = fieldId.Split(':');
            if (parts.Length == 2)
            {
                return int.TryParse(parts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out objectType)
                       && int.TryParse(parts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out itemType);
            }
            return parts.Length == 1 && int.TryParse(parts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out itemType);
        }

        /// <summary>"Name:#Namespace" hint -> "Namespace.Name" (or "Name:ns" -> "Name" when the namespace is not a CLR one).</summary>
        public static string ClrNameFromTypeHint(string hint)
        {
            if (string.IsNullOrEmpty(hint)) return null;
            var idx = hint.IndexOf(":#", StringComparison.Ordinal);
            if (idx < 0)
            {
                var colon = hint.IndexOf(':');
                return colon < 0 ? hint : hint.Substring(0, colon);
            }
            var ns = hint.Substring(idx + 2);
            var name = hint.Substring(0, idx);
            return string.IsNullOrEmpty(ns) ? name : ns + "." + name;
        }

        /// <summary>
        /// An assembly-qualified (or plain full) CLR type name -> (class name, namespace), e.g.
        /// "MesaUtilities.JobOrderSettings, MesaUtilitiesBase, Version=..." -> ("JobOrderSettings", "MesaUtilities").
        /// </summary>
        public static (string Name, string Namespace) SplitTypeName(string typeName)
        {
            var full = typeName;
            // strip the assembly part, but not commas inside generic arguments
            int depth = 0;
            for (int i = 0; i < typeName.Length; i++)
            {
                if (typeName[i] == '[') depth++;
                else if (typeName[i] == ']') depth--;
                else if (typeName[i] == ',' && depth == 0)
                {
                    full = typeName.Substring(0, i);
                    break;
                }
            }
            full = full.Trim().Replace('+', '.');
            var dot = full.LastIndexOf('.');
            return dot < 0 ? (full, "") : (full.Substring(dot + 1), full.Substring(0, dot));
        }
    }
}
