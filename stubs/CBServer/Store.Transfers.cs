// Stand-in for the product's CB server (the real server is not rebuilt).
// Store state for trust bank transfers: the Plaid transaction matches the server records (which bank transaction of the
// Plaid feed is matched to which object). Plaid itself is not reached.

using System;
using System.Collections.Generic;
using System.Linq;

namespace CBServer
{
    /// <summary>A Plaid bank transaction matched to an object (a transfer, check, payment, ...).</summary>
    public class StoredPlaidMatch
    {
        public string PlaidTransactionId { get; set; }
        public int MatchedAccountId { get; set; }
        public Guid ObjectId { get; set; }
        public int ObjectType { get; set; }
        public string ObjectName { get; set; }
    }

    public partial class CBStore
    {
        /// <summary>The Plaid transaction matches, one for each matched object.</summary>
        public List<StoredPlaidMatch> PlaidMatches { get; set; } = new List<StoredPlaidMatch>();

        /// <summary>Records a match; an object matched before is matched anew.</summary>
        public void SetPlaidMatch(StoredPlaidMatch match)
        {
            lock (SyncRoot)
            {
                PlaidMatches.RemoveAll(m => m.ObjectId == match.ObjectId);
                PlaidMatches.Add(match);
            }
        }

        /// <summary>The Plaid transaction id matched to an object, or null.</summary>
        public string GetPlaidTransactionId(Guid objectId)
        {
            lock (SyncRoot)
            {
                return PlaidMatches.FirstOrDefault(m => m.ObjectId == objectId)?.PlaidTransactionId;
            }
        }
    }
}
