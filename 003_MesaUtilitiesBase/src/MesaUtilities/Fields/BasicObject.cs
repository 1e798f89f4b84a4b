using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    /// <summary>
    /// A CB object with the values of the fields asked for
    /// </summary>
    public class BasicObject : IExportDataRow
    {
        public List<BasicField> Fields { get; set; }

        List<IExportDataCell> IExportDataRow.Fields => Fields?.Cast<IExportDataCell>().ToList();
    }
}
