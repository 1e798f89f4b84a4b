using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// The columns of a grid
    /// </summary>
    public class CbGridSettings
    {
        public List<GridColumn> Columns { get; set; }

        public CbGridSettings()
        {
            Columns = new List<GridColumn>();
        }
    }
}
