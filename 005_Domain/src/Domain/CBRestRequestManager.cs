namespace Domain
{
    using Models;
    using System;

    public class CBRestRequestManager : CBRestRequestManagerBase
    {
        public CBRestRequestManager( UserData userData ) : base( userData )
        {
        }

        /// <summary>
        /// Gets or sets the rest server address
        /// </summary>
        public string ServerAddress { get; set; }

        private CBRestClientProxy GetProxy()
        {
            return CBRestClientProxy.GetProxy( ServerAddress );
        }

        public override CBAPIResponse Request( CBAPIRequest request )
        {
            // Mono's WCF client posts completions to the caller's SynchronizationContext; on a WinForms UI thread,
            // blocked in this call, they never run and the request hangs. Send without one.
            System.Threading.SynchronizationContext callerContext = System.Threading.SynchronizationContext.Current;
            // Cleared before the proxy is created and restored in the finally block, so the
            // caller's context comes back even when the request throws.
            System.Threading.SynchronizationContext.SetSynchronizationContext( null );
            try
            {
                // A new proxy per request, disposed afterwards, so nothing is shared between
                // calls.
                using ( CBRestClientProxy proxy = GetProxy() )
                {
                    // Five minutes; set before the first call because the channel takes its
                    // binding settings when it opens.
                    proxy.Endpoint.Binding.SendTimeout = new TimeSpan( 0, 5, 0 );
                    CBAPIResponse response = proxy.Request( request );
                    return response;
                }
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext( callerContext );
            }
        }
    }
}
