/*
 * Describes a data object with its schema, category, data source, type, parameters and key
 * columns; the constructor fills in defaults.
 */
using System.Web;

namespace Models.ExagoReportModels
{
    public class DataObjectModel
    {
        public string Id { get; set;  }
        public string Name { get; set; }
        public string Schema { get; set; }
        public string SchemaAccessType { get; set; }
        public string CategoryName { get; set; }
        public string DataName { get; set; }
        public string DataSourceId { get; set; }
        public string DataType { get; set; }
        public string[] Parameters { get; set; }
        public string[] KeyColumns { get; set; }


        /// <summary>
        /// Presets Schema, SchemaAccessType and DataSourceId, so every new instance carries these
        /// values until a caller overwrites them. DataSourceId is the string "0", not an int.
        /// </summary>
        public DataObjectModel()
        {
            this.Schema = "Exago";
            this.SchemaAccessType = "Default";
            this.DataSourceId = "0";
        }
    }
}
