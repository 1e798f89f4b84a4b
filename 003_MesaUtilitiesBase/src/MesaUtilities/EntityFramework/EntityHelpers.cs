using System.ComponentModel.DataAnnotations;

namespace MesaUtilities.EntityFramework
{
    /// <summary>
    /// Interface defining a class that can be retrieved with the helper methods
    /// </summary>
    public interface IEntityObject
    {
        /// <summary>
        /// Primary key identifying retrieval
        /// </summary>
        [Key]
        int id { get; set; }
    }
}
