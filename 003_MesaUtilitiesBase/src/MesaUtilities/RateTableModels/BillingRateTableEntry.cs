/*
 * One rate amount in a rate table version, owned by either a user or a group and possibly tied to
 * an object as an exception. The derived properties decide which side applies: a non-empty UserId
 * makes it a user entry, and otherwise the group values are used.
 */
using System;

namespace MesaUtilities.RateTableModels {
    public class BillingRateTableEntry {
        public int RateTableEntryId { get; set; }
        public Guid EntryId { get; set; }
        public Guid? VersionId { get; set; }

        public Guid? UserId { get; set; }
        public string UserName { get; set; }
        public Guid? GroupId { get; set; }
        public string GroupName { get; set; }
        public decimal Amount { get; set; }
        public Guid? ObjectId { get; set; }

        public bool MarkedForDelete { get; set; }

        /// <summary>
        /// Null and Guid.Empty both count as no user, so an entry whose UserId is Guid.Empty falls
        /// back to its group fields.
        /// </summary>
        public bool IsUser {
            get {
                if( UserId != null && UserId != Guid.Empty ) {
                    return true;
                } else {
                    return false;
                }
            }
        }

        /// <summary>
        /// True only for a non-empty ObjectId; null and Guid.Empty both mean the entry is not an
        /// exception.
        /// </summary>
        public bool IsExceptionToTable {
            get {
                if( ObjectId != null && ObjectId != Guid.Empty ) {
                    return true;
                } else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns GroupName whenever IsUser is false, even if GroupId is also null, so the result
        /// can be null.
        /// </summary>
        public string NameToUse {
            get {
                if( IsUser ) {
                    return UserName;
                } else {
                    return GroupName;
                }
            }
        }

        public Guid? IdToUse {
            get {
                if( IsUser ) {
                    return UserId;
                } else {
                    return GroupId;
                }
            }
        }

        public BillingRateTableEntry() {
            GroupId = null;
            UserId = null;
            VersionId = null;
            ObjectId = null;
            MarkedForDelete = false;
        }
    }
}
