/*
 * Shapes a paged search result for JSON: the root wraps one documents object holding the page
 * number, total pages, a 64-bit total count and a list of Graph drive items. Each item adds a
 * signed-status object and a parent reference extended with siteId.
 */
using MesaUtilities;
using Microsoft.Graph;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Web;

namespace MesaUtilities
{
    public class SuperNovaGlobalSearchResponse
    {
        [JsonProperty("documents")]
        public GlobalSearchSharepointDocument Documents { get; set; }
    }

    public class GlobalSearchSharepointDocument
    {
        [JsonProperty("pageNumber")]
        public int PageNumber { get; set; }

        [JsonProperty("totalPages")]
        public int TotalPages { get; set; }

        [JsonProperty("totalCount")]
        public long TotalCount { get; set; }

        [JsonProperty("items")]
        public List<DriveItemWithSignedStatus> Items { get; set; }
    }

    public class DriveItemWithSignedStatus : DriveItem
    {
        [JsonProperty("signedStatus")]
        public DocuSignDocumentStatus SignedStatus { get; set; }

        /// <summary>
        /// Redeclared with the extended ParentReference type so a siteId key under parentReference
        /// has a property to fill.
        /// </summary>
        [JsonProperty("parentReference")]
        public ParentReference ParentReference { get; set; }
    }

    public class ParentReference : ItemReference
    {
        [JsonProperty("siteId")]
        public string SiteId { get; set; }

    }
}
