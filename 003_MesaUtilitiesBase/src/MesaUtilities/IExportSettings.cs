using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// For IO.
    /// Contains information about a grid/list <para/>
    /// The interface must be flat
    /// </summary>
    public interface IExportSettings
    {
        // object type
        int ObjectType { get; }

        /// <summary>
        /// The getter returns a mutable List, so callers can change its contents without a setter.
        /// </summary>
        List<string> ObjectFieldIds { get; }

        // query name for new field query
        string GridName { get; }

        // columns
        IExportColumn[] GridColumns { get; }

        // query id for list fields
        int QueryId { get; }

        // datepart for naming the xml/csv/xls file 
        string NameDatePartFormat { get; }
    }
}
