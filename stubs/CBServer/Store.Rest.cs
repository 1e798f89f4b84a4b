// Stand-in for the product's CB server (the real server is not rebuilt).
// Store state for the job board's stored queries: which objects are inactive and which database partition each object is in.

using System;
using System.Collections.Generic;

namespace CBServer
{
    public partial class CBStore
    {
        /// <summary>Objects made inactive (all others are active), for the active status filter of stored queries.</summary>
        public HashSet<Guid> InactiveObjects { get; } = new HashSet<Guid>();

        /// <summary>The database partition of an object (an object not listed is in none).</summary>
        public Dictionary<Guid, int> Partitions { get; } = new Dictionary<Guid, int>();
    }
}
