using System.Collections.Generic;
using MesaUtilities;
using Models;

namespace Domain.Abstract
{
    /// <summary>
    /// Member-for-member counterpart of ICBGridDataAdapter using the Standard field, request and
    /// response types. The two interfaces share no base, so nothing forces a change to one to be
    /// made to the other as well.
    /// </summary>
    public interface IStandardGridDataAdapter
    {
        /// <summary>
        /// Retrieves all Fields for the given object type as GridFields, which can be added to a request
        /// </summary>
        /// <param name="objectType">Object Type to retrieve fields for</param>
        /// <returns>List of Grid Fields for the given Object Type</returns>
        List<StandardGridFieldInformation> GetGridFieldInformation(int objectType);

        /// <summary>
        /// Retrieves a subset (only those fieldIds specified) of object type fields for the given object type as GridFields,
        /// which can be added to a request
        /// </summary>
        /// <param name="fieldIds">List of field ids to extract from the entity.</param>
        /// <param name="fieldInformation">List of Fields from the Entity</param>
        /// <returns>List of Grid Fields for the given Object Type</returns>
        List<StandardGridFieldInformation> GetGridFieldInformation(List<string> fieldIds, List<FieldInformation> fieldInformation);

        /// <summary>
        /// Return the result set of the data request
        /// </summary>
        StandardGridDataResponse GenerateResultSet(StandardGridDataRequest request);

        /// <summary>
        /// Executes the data request and generates the results for the grid
        /// </summary>
        /// <param name="request">The request containing the columns and assignments yada yada</param>
        /// <returns>a grid data object that can be directly serialized to make a grid</returns>
        StandardGridDataResponse ExecuteDataRequest(StandardGridDataRequest request);
    }
}
