// Stand-in for the product's CB server (the real server is not rebuilt).
// The store's time entry state besides the objects: where each time entry's rate came from (its rate source).

using System;
using System.Collections.Generic;

namespace CBServer
{
    /// <summary>Where a time entry's rate came from: the rate type (BillingRateTypes' number) and the rate table (or object) it was taken from.</summary>
    public class StoredRateSource
    {
        public Guid EntryId { get; set; }
        public int RateType { get; set; }
        public Guid SourceRateTableId { get; set; }
    }

    public partial class CBStore
    {
        /// <summary>The rate source of each time entry (billing entry, object type 32), by entry id.</summary>
        public Dictionary<Guid, StoredRateSource> TimeEntryRateSources { get; set; } = new Dictionary<Guid, StoredRateSource>();

        public void SetTimeEntryRateSource(Guid entryId, int rateType, Guid sourceRateTableId)
        {
            lock (SyncRoot)
            {
                TimeEntryRateSources[entryId] = new StoredRateSource { EntryId = entryId, RateType = rateType, SourceRateTableId = sourceRateTableId };
            }
        }

        /// <summary>The rate source recorded for a time entry, or null.</summary>
        public StoredRateSource GetTimeEntryRateSource(Guid entryId)
        {
            lock (SyncRoot)
            {
                return TimeEntryRateSources.TryGetValue(entryId, out var source) ? source : null;
            }
        }
    }
}
