/*
 * Data shapes for searches and object lists exchanged with the CB server. A StoredQuery holds an
 * object type, a list of SearchCondition items and a LogicalOperator. Each condition pairs a
 * SearchField with an operator, a value and its own LogicalOperator, and a SearchField may carry a
 * Chain of SearchChainItem steps. FilterResult reports a ResultsId, a row count and whether the
 * rows were limited. ObjectListRequest carries a ResultsId with StartIndex and PageSize to ask for
 * a page of objects, and ObjectListResult returns them.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class SearchCondition
    {
        /// <summary>
        /// Field, Operator and SearchValue form the test; SearchValue is a string whatever the
        /// field's FieldType is.
        /// </summary>
        public SearchField Field { get; set; }
        public SearchOperatorType Operator { get; set; }
        public string SearchValue { get; set; }
        public LogicalOperator LogicalOperator { get; set; }
    }

    public class SearchChainItem
    {
        public int ObjectType { get; set; }
        public int LookupFieldType { get; set; }
    }

    public class CBCustomizeListModel : IExportSettings
    {
        public int ObjectType { get; set; }
        public List<string> ObjectFieldIds { get; set; }
        public string GridName { get; set; }
        public FieldInformation[] GridColumns { get; set; }
        public int QueryId { get; set; }
        public string NameDatePartFormat { get; set; }

        /// <summary>
        /// Serves GridColumns to IExportSettings through array covariance, so the same array comes
        /// back, not a copy, and null stays null. Storing an element that is not a FieldInformation
        /// through this view throws ArrayTypeMismatchException.
        /// </summary>
        IExportColumn[] IExportSettings.GridColumns => GridColumns;
    }

    public class CBCustomizeListSettings
    {
    }

    public class CBItemListInfo
    {
        public Guid objectId { get; set; }
        public int objectType { get; set; }
        public string Name { get; set; }
    }

    public class CBNavBar
    {
    }

    public class CustomViewInfo
    {
    }

    public class DeletionInfoModel
    {
    }

    public class DropDownInformation
    {
    }

    public class FieldFilter
    {
    }

    public class FilterResult
    {
        public Guid ResultsId { get; set; }
        public int RowCount { get; set; }
        public bool WasLimited { get; set; }
    }

    public class FilterResultForObjectTab
    {
    }

    public class FilterResultWithObjectType
    {
    }

    public class FullTextSearchResult
    {
    }

    public class IndexRange
    {
    }

    public class ListItem
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public int ObjectType { get; set; }
        public NameGuidType Parent { get; set; }
        public List<BasicField> Fields { get; set; }
    }

    public class ListPickerModel
    {
    }

    public class MultiSelectValidationResult
    {
    }

    public class NavBar
    {
    }

    public class NavBarActionList
    {
    }

    public class ObjectIdsByType
    {
    }

    public class ObjectListRequest
    {
        public List<Guid> ObjectIds { get; set; }
        public int ObjectType { get; set; }
        public List<int> Fields { get; set; }
        public List<string> FieldIds { get; set; }
        public List<ObjectField> PropertyFields { get; set; }
        public Guid ResultsId { get; set; }
        public int StartIndex { get; set; }
        public int PageSize { get; set; }
        public bool IncludeFieldInformation { get; set; }
    }

    public class ObjectListResult
    {
        public List<BasicObject> Objects { get; set; }
    }

    public class ObjectSearchSettings
    {
    }

    public class SchemaItemDropDownValues
    {
    }

    public class SearchField
    {
        public string Name { get; set; }
        public string FieldId { get; set; }
        public FieldType FieldType { get; set; }
        public int ObjectType { get; set; }
        public int ItemType { get; set; }
        /// <summary>
        /// Each step gives an object type and a lookup field type; nothing here sets the list, so
        /// it may be null as well as empty.
        /// </summary>
        public List<SearchChainItem> Chain { get; set; }
    }

    public class SearchFilterCriteria
    {
    }

    public class SearchFilterField
    {
    }

    public class SearchViewSettings
    {
    }

    public class StoredQuery
    {
        public int ObjectType { get; set; }
        public List<SearchCondition> Conditions { get; set; }
        public LogicalOperator LogicalOperator { get; set; }
        public ActiveObjects ActiveStatusFilter { get; set; }
    }

    public class StoredQueryInfo
    {
    }
}
