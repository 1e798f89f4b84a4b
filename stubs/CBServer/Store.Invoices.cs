// Stand-in for the product's CB server (the real server is not rebuilt).
// The store's invoice state besides the objects: the prebill previews that Run_GeneratePrebillPreview builds, and the data
// type and lookup type of a field (from data.json) that Get_GetFieldInformationByType answers with.

using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    public partial class FieldDefinition
    {
        /// <summary>The CLR name of the field's data type ("String", "DateTime", "Decimal", "Int32", "Boolean", "Guid"); null reads as "String".</summary>
        public string DataType { get; set; }

        /// <summary>The object type a lookup field links to (0: not a lookup).</summary>
        public int LookupType { get; set; }
    }

    public partial class CBStore
    {
        /// <summary>Prebill previews by id: the InvoiceModel DTO built from the unbilled entries when the preview was generated.</summary>
        [JsonIgnore]
        public Dictionary<Guid, JObject> PrebillPreviews { get; } = new Dictionary<Guid, JObject>();
    }
}
