/*
 * One dated version of a rate table, holding its entries and the timekeepers that have no entry.
 * MissingTimekeepersMsg joins that list into one message. HasStartDate and HasEndDate treat both
 * null and DateTime.MinValue as no date. The constructor creates both lists empty, so callers can
 * add to them at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities.RateTableModels {
    public class BillingRateTableVersion {
        public int BillingVersionId { get; set; }
        public Guid VersionId { get; set; }
        public Guid RateTableId { get; set; }

        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }

        public bool IsLocked { get; set; }
        public bool IsDefaultVersion { get; set; }

        public List<BillingRateTableEntry> Entries { get; set; }
        public List<MissingTimekeeper> MissingTimekeepers { get; set; }

        /// <summary>
        /// Creates a string message with a list of the users/groups missing from the entries of this Table
        /// </summary>
        public string MissingTimekeepersMsg {
            get {
                // Reading Count means MissingTimekeepers must not be set to null. For example, U1
                // in group G1 and U2 with no group give "U1 (G1), U2". An empty list gives an
                // empty string.
                if( MissingTimekeepers.Count > 0 ) {

                    List<string> names = new List<string>();

                    foreach( var user in MissingTimekeepers ) {
                        // A null or empty GroupName drops the parentheses, so the user name
                        // appears alone.
                        if( !string.IsNullOrEmpty( user.GroupName ) ) {
                            names.Add( String.Format( "{0} ({1})", user.UserName, user.GroupName ) );
                        } else {
                            names.Add( String.Format( "{0}", user.UserName ) );
                        }
                    }

                    return string.Join( ", ", names );
                } else {
                    return string.Empty;
                }
            }
        }

        public string ModifiedOn { get; set; }
        public Guid ModifiedById { get; set; }
        public string ModifiedByName { get; set; }

        /// <summary>
        /// DateTime.MinValue counts as unset, so a version whose StartDate holds MinValue reports
        /// no start date; HasEndDate applies the same rule to EndDate.
        /// </summary>
        public bool HasStartDate {
            get {
                if( StartDate.HasValue ) {
                    if( StartDate.Value != DateTime.MinValue ) {
                        return true;
                    }
                }

                return false;
            }
        }
        public bool HasEndDate {
            get {
                if( EndDate.HasValue ) {
                    if( EndDate.Value != DateTime.MinValue ) {
                        return true;
                    }
                }

                return false;
            }
        }

        public BillingRateTableVersion() {
            IsLocked = false;
            IsDefaultVersion = false;
            Entries = new List<BillingRateTableEntry>();
            MissingTimekeepers = new List<MissingTimekeeper>();
        }

    }


}
