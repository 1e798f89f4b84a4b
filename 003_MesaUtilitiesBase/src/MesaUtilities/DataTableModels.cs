/*
 * Models a paged, sorted and searched grid request and its response. A request carries either raw
 * dictionary columns, order and search, or typed DTColumns, DTOrder and DTSearch.
 * SetReadableProperties picks one source and stores it, and the Readable getters return it or
 * empty defaults. The GetFriendlyModel converters read each value as a scalar or as an array's
 * first element, strip names and search text to letters, digits, whitespace and hyphens, and
 * reduce direction to ASC or DESC. The response echoes the request's draw counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace MesaUtilities
{
    [DataContract(Namespace = "www.Torlaro.com")]
    public class DataTableRequestModel
    {
        /// <summary>
        /// Not marked DataMember, so serializers that honor the DataContract opt-in neither read
        /// nor write it.
        /// </summary>
        public Guid resultsId { get; set; }

        [DataMember(Name = "draw")]
        public int Draw { get; set; }
        [DataMember(Name = "length")]
        public int Length { get; set; }
        [DataMember(Name = "start")]
        public int Start { get; set; }
        [DataMember(Name = "columns")]
        public List<Dictionary<string, object>> Columns { get; set; }
        [DataMember(Name = "order")]
        public List<Dictionary<string, object>> Order { get; set; }
        [DataMember(Name = "search")]
        public Dictionary<string, object> Search { get; set; }

        /// <summary>
        /// Typed counterparts of the dictionary members, used only when SetReadableProperties is
        /// called with checkAngularFields true.
        /// </summary>
        [DataMember(Name = "dtColumns")]
        public DataTableColumn[] DTColumns { get; set; }
        [DataMember(Name = "dtOrder")]
        public DataTableOrder[] DTOrder { get; set; }
        [DataMember(Name = "dtSearch")]
        public DataTableSearch DTSearch { get; set; }

        /// <summary>
        /// Filled only by SetReadableProperties; until then ReadableColumns returns a new empty
        /// array on every read.
        /// </summary>
        private DataTableColumn[] _ReadableColumns { get; set; }
        public DataTableColumn[] ReadableColumns
        {
            get
            {
                if (_ReadableColumns != null)
                {
                    return _ReadableColumns;
                }
                return new DataTableColumn[0];
            }
        }

        private DataTableOrder[] _ReadableOrder { get; set; }
        public DataTableOrder[] ReadableOrder
        {
            get
            {
                if (_ReadableOrder != null)
                {
                    return _ReadableOrder;
                }
                return new DataTableOrder[0];
            }
        }

        /// <summary>
        /// When unset, ReadableSearch returns a new empty DataTableSearch on each read, so changes
        /// made to that object are not kept.
        /// </summary>
        private DataTableSearch _ReadableSearch { get; set; }
        public DataTableSearch ReadableSearch
        {
            get
            {
                if (_ReadableSearch != null)
                {
                    return _ReadableSearch;
                }
                return new DataTableSearch();
            }
        }

        /// <summary>
        /// Must run before the Readable getters are used. With checkAngularFields true it takes the
        /// typed arrays as they are; otherwise it converts the dictionaries. Each target is set
        /// only when its source is non-null, and for lists non-empty, so a later call with empty
        /// input keeps values from an earlier call.
        /// </summary>
        public void SetReadableProperties(bool checkAngularFields = false)
        {
            if (checkAngularFields)
            {
                if (DTColumns != null && DTColumns.Length > 0)
                {
                    _ReadableColumns = DTColumns;
                }

                if (DTOrder != null && DTOrder.Length > 0)
                {
                    _ReadableOrder = DTOrder;
                }

                if (DTSearch != null)
                {
                    _ReadableSearch = DTSearch;
                }
            }
            else
            {
                // Dictionary input goes through GetFriendlyModel, which filters names and search
                // text; the typed branch above stores DTColumns and DTSearch without that
                // filtering.
                if (Columns != null && Columns.Count > 0)
                {
                    _ReadableColumns = DataTableColumn.GetFriendlyModel(Columns);
                }

                if (Order != null && Order.Count > 0)
                {
                    _ReadableOrder = DataTableOrder.GetFriendlyModel(Order);
                }

                if (Search != null)
                {
                    _ReadableSearch = DataTableSearch.GetFriendlyModel(Search);
                }
            }
        }
    }

    [DataContract(Namespace = "www.Torlaro.com")]
    public class DataTableColumn
    {
        [DataMember(Name = "search")]
        public DataTableSearch Search { get; set; }

        [DataMember(Name = "data")]
        public string Data { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "orderable")]
        public bool Orderable { get; set; }

        [DataMember(Name = "searchable")]
        public bool Searchable { get; set; }


        /// <summary>
        /// Builds one column per dictionary, in input order; missing keys leave defaults, with Data
        /// and Name null and Orderable and Searchable false.
        /// </summary>
        public static DataTableColumn[] GetFriendlyModel(List<Dictionary<string, object>> input)
        {
            var newList = new List<DataTableColumn>();
            foreach (var originalModel in input)
            {
                var newModel = new DataTableColumn();
                if (originalModel.ContainsKey("data"))
                {
                    // A value that is an array contributes only its first element; the same rule
                    // applies to every key below.
                    if (originalModel["data"].GetType().IsArray)
                    {
                        var dataValues = originalModel["data"] as object[];
                        newModel.Data = NorleNiaBase.ParseString(dataValues[0]);
                    }
                    else
                    {
                        newModel.Data = NorleNiaBase.ParseString(originalModel["data"]);
                    }
                }
                if (originalModel.ContainsKey("searchable"))
                {
                    if (originalModel["searchable"].GetType().IsArray)
                    {
                        var dataValues = originalModel["searchable"] as object[];
                        newModel.Searchable = NorleNiaBase.ParseBoolean(dataValues[0]);
                    }
                    else
                    {
                        newModel.Searchable = NorleNiaBase.ParseBoolean(originalModel["searchable"]);
                    }
                }
                if (originalModel.ContainsKey("orderable"))
                {
                    if (originalModel["orderable"].GetType().IsArray)
                    {
                        var dataValues = originalModel["orderable"] as object[];
                        newModel.Orderable = NorleNiaBase.ParseBoolean(dataValues[0]);
                    }
                    else
                    {
                        newModel.Orderable = NorleNiaBase.ParseBoolean(originalModel["orderable"]);
                    }
                }
                if (originalModel.ContainsKey("name"))
                {
                    string name = "";
                    if (originalModel["name"].GetType().IsArray)
                    {
                        name = NorleNiaBase.ParseString((originalModel["name"] as object[])[0]);
                    }
                    else
                    {
                        name = NorleNiaBase.ParseString(originalModel["name"]);
                    }
                    // Keeps only letters, digits, whitespace and hyphens; for example
                    // Client.Name_1 becomes ClientName1.
                    newModel.Name = new string(name.Where(c => char.IsLetterOrDigit(c) || char.IsWhiteSpace(c) || c == '-').ToArray());
                }
                newList.Add(newModel);
            }
            return newList.ToArray();
        }
    }

    [DataContract(Namespace = "www.Torlaro.com")]
    public class DataTableOrder
    {
        [DataMember(Name = "column")]
        public int Column { get; set; }

        [DataMember(Name = "dir")]
        public string Direction { get; set; }

        /// <summary>
        /// Builds one sort entry per dictionary, in input order; a missing column key leaves Column
        /// at 0, and a missing dir key leaves Direction null.
        /// </summary>
        public static DataTableOrder[] GetFriendlyModel(List<Dictionary<string, object>> input)
        {
            var newList = new List<DataTableOrder>();
            foreach (var originalModel in input)
            {
                var newModel = new DataTableOrder();
                if (originalModel.ContainsKey("column"))
                {
                    if (originalModel["column"].GetType().IsArray)
                    {
                        var dataValues = originalModel["column"] as object[];
                        newModel.Column = NorleNiaBase.ParseInteger(dataValues[0]);
                    }
                    else
                    {
                        newModel.Column = NorleNiaBase.ParseInteger(originalModel["column"]);
                    }
                }
                if (originalModel.ContainsKey("dir"))
                {
                    if (originalModel["dir"].GetType().IsArray)
                    {
                        var dataValues = originalModel["dir"] as object[];
                        // Any text starting with desc in any case, such as Descending, gives DESC,
                        // and anything else gives ASC, so Direction holds only those two strings
                        // when the key is present.
                        newModel.Direction = NorleNiaBase.ParseString(dataValues[0]).StartsWith("desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
                    }
                    else
                    {
                        newModel.Direction = NorleNiaBase.ParseString(originalModel["dir"]).StartsWith("desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
                    }
                }
                newList.Add(newModel);
            }
            return newList.ToArray();
        }
    }

    [DataContract(Namespace = "www.Torlaro.com")]
    public class DataTableSearch
    {
        [DataMember(Name = "regex")]
        public bool Regex { get; set; }

        [DataMember(Name = "value")]
        public string Value { get; set; }

        /// <summary>
        /// Missing keys leave Value null and Regex false.
        /// </summary>
        public static DataTableSearch GetFriendlyModel(Dictionary<string, object> input)
        {
            var newModel = new DataTableSearch();
            if (input.ContainsKey("value"))
            {
                string name = "";
                if (input["value"].GetType().IsArray)
                {
                    name = NorleNiaBase.ParseString((input["value"] as object[])[0]);

                }
                else
                {
                    name = NorleNiaBase.ParseString(input["value"]);
                }
                // Same character filter as column names, so pattern characters are removed even
                // when Regex is true; for example ^ab.*c becomes abc.
                newModel.Value = new string(name.Where(c => char.IsLetterOrDigit(c) || char.IsWhiteSpace(c) || c == '-').ToArray());
            }
            if (input.ContainsKey("regex"))
            {
                if (input["regex"].GetType().IsArray)
                {
                    var dataValues = input["regex"] as object[];
                    newModel.Regex = NorleNiaBase.ParseBoolean(dataValues[0]);
                }
                else
                {
                    newModel.Regex = NorleNiaBase.ParseBoolean(input["regex"]);
                }
            }
            return newModel;
        }
    }

    /// <summary>
    /// Response sent back to the grid; T is the row type, and Data holds the rows being returned.
    /// </summary>
    [DataContract(Namespace = "www.Torlaro.com")]
    public class DataTableResponseModel<T>
    {
       [DataMember(Name = "Draw")]
        public int Draw { get; set; }
       [DataMember(Name = "recordsTotal")]
        public int RecordsTotal { get; set; }
       [DataMember(Name = "recordsFiltered")]
        public int RecordsFiltered { get; set; }
       [DataMember(Name = "resultsId")]
        public Guid ResultsId { get; set; }
       [DataMember(Name = "errorCode")]
        public int ErrorCode { get; set; }
       [DataMember(Name = "errorMessage")]
        public string ErrorText { get; set; }
       [DataMember(Name = "data")]
        public T[] Data { get; set; }

        /// <summary>
        /// ErrorCode 0 is the no-error default; the other members are left for the caller to fill.
        /// </summary>
        public DataTableResponseModel()
        {
            ErrorCode = 0;
        }

        /// <summary>
        /// Copies Draw from the request so the response can be matched to it; ResultsId, the record
        /// counts and Data are not copied and must be set by the caller.
        /// </summary>
        public DataTableResponseModel(DataTableRequestModel request)
        {
            Draw = request.Draw;
            ErrorCode = 0;
        }
    }
}
