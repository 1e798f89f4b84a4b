/*
 * Creates WCF client proxies for ICBService and passes each Request straight to the channel.
 * GetProxy either uses configuration (empty address) or builds a web HTTP binding in code with
 * every size limit at Int32.MaxValue and attaches JsonRequestWebHttpBehavior.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Xml;

namespace Domain {
    public class CBRestClientProxy : ClientBase<ICBService>, ICBService {
        public static CBRestClientProxy GetProxy(string remoteAddress) {
            // A null or empty address uses the parameterless constructor, so the endpoint comes
            // from configuration.
            if (string.IsNullOrEmpty(remoteAddress)) {
                return new CBRestClientProxy();
            }
            var binding = new WebHttpBinding() {
                Name = "webHttpBindingDev",
                MaxBufferSize = Int32.MaxValue,
                MaxReceivedMessageSize = Int32.MaxValue
            };
            // Reader quotas are separate from the message size, so large or deeply nested payloads
            // would otherwise still fail to parse.
            binding.ReaderQuotas = new XmlDictionaryReaderQuotas() {
                MaxDepth = Int32.MaxValue,
                MaxStringContentLength = Int32.MaxValue,
                MaxArrayLength = Int32.MaxValue,
                MaxBytesPerRead = Int32.MaxValue,
                MaxNameTableCharCount = Int32.MaxValue
            };
            var endpoint = new EndpointAddress(remoteAddress);
            var proxy = new CBRestClientProxy(binding, endpoint);
            // The behavior is added before the caller can open the channel.
            proxy.Endpoint.Behaviors.Add(new JsonRequestWebHttpBehavior());
            return proxy;
        }

        public CBRestClientProxy() { }

        public CBRestClientProxy(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress) { }

        /// <summary>
        /// There is no retry or error handling here.
        /// </summary>
        public CBAPIResponse Request(CBAPIRequest request) => Channel.Request(request);
    }
}
