using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// A line of an e-billing file, as its column values
    /// </summary>
    public class EBillExportRow
    {
        public EBillExportRow()
        {
            Columns = new List<EBillExportColumn>();
        }

        public int RowIndex { get; set; }
        public List<EBillExportColumn> Columns { get; set; }
    }
}
