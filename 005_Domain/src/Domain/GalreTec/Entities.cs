/*
 * Rounds decimal values, and saves or deletes UserTitleRecord entities through the injected
 * request manager. Saving stamps the audit fields with the current user's id and UTC time, keeping
 * the stored creation fields for existing rows.
 */
using System;
using System.CodeDom;
using MesaUtilities;
using MesaUtilities.EntityFramework;

namespace Domain.GalreTec
{
    /// <summary>
    /// Number Extentions
    /// </summary>
    public static class NumberExension
    {
        public static decimal ToFixed(this decimal value, int decimals)
        {
            // Math.Round on a decimal uses banker's rounding by default, so 2.345m.ToFixed(2)
            // gives 2.34 while 2.355m gives 2.36.
            return Math.Round((value * 1.0000m), decimals);
        }
    }

    /// <summary>
    /// EntityHelper Class
    /// </summary>
    public class EntityHelper
    {
        
        #region Fields and Constructor

        /// <summary>
        /// The request manager.
        /// </summary>
        private readonly ICBRequestManager _requestManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityHelper" /> class.
        /// </summary>
        /// <param name="requestManager">The request manager.</param>
        public EntityHelper(ICBRequestManager requestManager)
        {
            _requestManager = requestManager;
        }

        #endregion

        /// <summary>
        /// A null or empty array does nothing; otherwise each record is saved one at a time.
        /// </summary>
        public void InsertUpdateUserTitleRecords(UserTitleRecord[] toUpdate)
        {
            if (toUpdate.CollectionIsNullOrEmpty() == false)
            {
                foreach (UserTitleRecord userTitleRecord in toUpdate)
                {
                    // An id of zero or less marks a new record, so it receives fresh creation
                    // stamps.
                    if (userTitleRecord.id <= 0)
                    {
                        userTitleRecord.CreatedBy = _requestManager.UserData.UserId;
                        userTitleRecord.CreatedOn = DateTime.UtcNow;
                    }
                    else
                    {
                        // Existing rows reload the stored entity so the creation user and time
                        // cannot be overwritten by incoming values.
                        UserTitleRecord record = _requestManager.GetEntityById<UserTitleRecord>(userTitleRecord.id);
                        userTitleRecord.CreatedBy = record.CreatedBy;
                        userTitleRecord.CreatedOn = record.CreatedOn;
                    }
                    // Both new and existing records get the modification stamps before saving.
                    userTitleRecord.ModifiedBy = _requestManager.UserData.UserId;
                    userTitleRecord.ModifiedOn = DateTime.UtcNow;
                    _requestManager.SaveEntity(userTitleRecord);
                }
            }
        }

        /// <summary>
        /// A null or empty array skips deletion; otherwise each id is deleted with its own call.
        /// </summary>
        public void DeleteUserTitleRecords(int[] toDelete)
        {
            if (toDelete.CollectionIsNullOrEmpty() == false)
            {
                foreach (int id in toDelete)
                {
                    _requestManager.DeleteEntityById<UserTitleRecord>(id);
                }
            }
        }
    }
}
