/*
 * A RestClient whose constructors each add TLS 1.1 and 1.2 to, and remove SSL 3.0 from, the
 * process-wide ServicePointManager protocol set, affecting every connection in the application
 * domain.
 */
using RestSharp;
using System;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Policy;

namespace RestSharp
{
    public class RestClientTls12 : RestClient
    {

        public RestClientTls12() : base()
        {
            SetSecurityLevel();
        }

        public RestClientTls12(string baseUrl) : base(baseUrl)
        {
            SetSecurityLevel();
        }

        public RestClientTls12(Uri baseUrl) : base(baseUrl)
        {
            SetSecurityLevel();
        }

        /// <summary>
        /// new Uri throws on null or malformed input, leaving BaseUrl unchanged.
        /// </summary>
        public void SetBaseUrl(string baseUrl)
        {
            BaseUrl = new Uri(baseUrl);
        }

        private void SetSecurityLevel()
        {
            // ORing keeps protocols already enabled.
            ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol
                                            | SecurityProtocolType.Tls11
                                            | SecurityProtocolType.Tls12;

            // Clears only the Ssl3 bit, so repeat calls change nothing.
            ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol
                                           & ~SecurityProtocolType.Ssl3;
        }
    }
}
