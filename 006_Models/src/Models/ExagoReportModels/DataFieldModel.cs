/*
 * Describes one report data field: its id, name, value, description, column source and sort or
 * group text, plus a typed data kind, a filterability setting and a visibility flag.
 */
using System;
using System.Web;

namespace Models.ExagoReportModels
{
    public class DataFieldModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public ExagoDataTypes Type { get; set; }
        public ExagoFilterableTypes Filterable { get; set; }
        public bool IsVisible { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
        public string ColumnSource { get; set; }
        public string SortAndGroupBy { get; set; }
    }
}
