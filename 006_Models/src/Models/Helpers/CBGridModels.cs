/*
 * Request and response shapes for paged grid data. A CBGridDataRequest names the result set,
 * parent, object type, fields, paging window and any changed rows. CBGridDataResponse is built
 * from that request so its paging values echo back, and it carries the rows, basic objects, filter
 * objects and grid settings. Grid state (grouping, sorting, filters and a registry key) travels
 * both on the request and inside the settings, and rows are lists of named field items with a
 * change status.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Models
{
    public class CBGridDataRequest
    {
        /// <summary>
        /// Fields and Changes are not created here, so they stay null until the caller sets them;
        /// PageIndex, Total and both flags start at their zero or false defaults.
        /// </summary>
        public CBGridDataRequest()
        {
            GridState = new CBGridState();
            PageSize = 30;	// Default to a page size of 30
            StartIndex = -1;	// Default to no start indexes
        }

        public Guid ResultsId { get; set; }
        public Guid ParentId { get; set; }
        public int ObjectType { get; set; }
        public List<int> Fields { get; set; }
        public CBGridState GridState { get; set; }
        public int PageIndex { get; set; }
        public int StartIndex { get; set; }
        public int PageSize { get; set; }
        public int Total { get; set; }
        public bool BasicData { get; set; }
        public bool SaveGridState { get; set; }

        public List<CBGridRow> Changes { get; set; }
    }

    public class CBGridDataResponse
    {
        /// <summary>
        /// All four collections are always created, so callers can add to them without null checks.
        /// With a null request the constructor returns early: ResultsId stays Guid.Empty and every
        /// paging value is 0, including StartIndex, unlike the request's -1 default. Otherwise
        /// ResultsId, PageIndex, StartIndex, PageSize and Total are copied, so a default request
        /// gives PageSize 30 and StartIndex -1.
        /// </summary>
        public CBGridDataResponse(CBGridDataRequest dataRequest = null)
        {
            BasicData = new List<BasicObject>();
            Data = new List<CBGridRow>();
            GridSettings = new CBGridSettings();
            FilterObjects = new List<BasicObject>();

            if (dataRequest == null)
            {
                return;
            }

            ResultsId = dataRequest.ResultsId;
            PageIndex = dataRequest.PageIndex;
            StartIndex = dataRequest.StartIndex;
            PageSize = dataRequest.PageSize;
            Total = dataRequest.Total;
        }

        public Guid ResultsId { get; set; }
        public List<BasicObject> BasicData { get; set; }
        public List<CBGridRow> Data { get; set; }
        public CBGridSettings GridSettings { get; set; }
        public List<BasicObject> FilterObjects { get; set; }

        public int PageIndex { get; set; }
        public int StartIndex { get; set; }
        public int PageSize { get; set; }
        public int Total { get; set; }
    }

    public class CBGridRow
    {
        public Guid ObjectId { get; set; }
        public List<CBGridRowItem> RowItems { get; set; }
        public int ChangeStatus { get; set; }
    }

    /// <summary>
    /// Adds only a field name to the members inherited from BasicField.
    /// </summary>
    public class CBGridRowItem : BasicField
    {
        public string FieldName { get; set; }
    }

    public class CBGridSettings
    {
        /// <summary>
        /// Both members are created up front, so GridFieldInfo can be filled directly and GridState
        /// starts with empty grouping and filter lists.
        /// </summary>
        public CBGridSettings()
        {
            GridFieldInfo = new List<CBGridFieldInformation>();
            GridState = new CBGridState();
        }

        public bool WebPhoneEnabled { get; set; }

        public List<CBGridFieldInformation> GridFieldInfo { get; set; }
        public CBGridState GridState { get; set; }
    }

    public class CBGridState
    {
        public CBGridState()
        {
            GroupByColumns = new List<string>();
            Filters = new List<CBGridFilter>();
        }

        /// <summary>
        /// Matches the parameterless constructor and also stores the registry key; both leave
        /// SortByColumn and SortByDirection null.
        /// </summary>
        public CBGridState(string registryKey)
        {
            GroupByColumns = new List<string>();
            Filters = new List<CBGridFilter>();

            RegistryKey = registryKey;
        }

        public string RegistryKey { get; set; }
        public List<string> GroupByColumns { get; set; }
        public string SortByColumn { get; set; }
        public string SortByDirection { get; set; }
        public List<CBGridFilter> Filters { get; set; }
    }

    public class CBGridFieldInformation
    {
        public GridColumn GridColumn { get; set; }
        public FieldInformation FieldInformation { get; set; }
    }

    public class CBGridFilter
    {
        public string FieldId { get; set; }
        public int LookupType { get; set; }
        public int Operator { get; set; }
        public string[] Values { get; set; }
    }
}
