namespace MesaUtilities.PracticePacksModels
{
    /// <summary>
    /// Enums for the different upload types
    /// </summary>
    public enum PracticePacksImportType
    {
        /// <summary>
        /// Invalid is 0, so an unassigned import type is Invalid rather than Add. AddWithNewId (5)
        /// comes after the conflict types, not beside Add.
        /// </summary>
        Invalid = 0,

        /// <summary>
        /// For new objects, records will be added with different Id's
        /// </summary>
        Add = 1,

        /// <summary>
        /// For existing objects, object will be updated with new Id's
        /// </summary>
        Update = 2,

        /// <summary>
        /// When many objects in client database matches a single object in staging database
        /// </summary>
        ManyToOneConflict = 3,

        /// <summary>
        /// When many objects in staging database matches a single object in client database
        /// </summary>
        OneToManyConflict = 4,

        /// <summary>
        /// For new objects, records will be added with new Id's
        /// </summary>
        AddWithNewId = 5
    }
}
