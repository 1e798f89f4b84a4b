// Stand-in for the product's CB server (the real server is not rebuilt).
// The store's state for checks and vendor bill payments besides the objects: the unallocated (prepaid) parts of vendor bill
// payments and the rights a user is given on a bank account.

using System;
using System.Collections.Generic;

namespace CBServer
{
    /// <summary>The part of a vendor bill payment not applied to a bill (a prepaid amount), with its account and date.</summary>
    public class StoredVendorBillUnallocated : StoredUnallocated
    {
        public int? AccountId { get; set; }
        public DateTime EntryDate { get; set; }
    }

    /// <summary>What one user may do in one bank account (levels of MesaUtilities.AccessRightsLevel: 0 none, 1 viewer, 2 editor).</summary>
    public class StoredBankAccountRights
    {
        public int AccountId { get; set; }
        public Guid UserId { get; set; }
        public int Deposits { get; set; }
        public int Disbursements { get; set; }
    }

    public partial class CBStore
    {
        public List<StoredVendorBillUnallocated> VendorBillUnallocated { get; set; } = new List<StoredVendorBillUnallocated>();

        /// <summary>Bank account rights by user; a user with none recorded for an account is not restricted there.</summary>
        public List<StoredBankAccountRights> BankAccountRights { get; set; } = new List<StoredBankAccountRights>();
    }
}
