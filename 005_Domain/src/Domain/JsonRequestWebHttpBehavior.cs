/*
 * Sends a web operation's single argument as a JSON request body. GetRequestClientFormatter reads
 * the operation's WebInvoke attribute for the target path and verb, then hands them to a
 * JsonRequestFormatter made for that operation. On each call, that formatter wraps the argument in
 * a JsonBodyWriter, which serializes it only when the message body is written. It also tags the
 * message as JSON for the web encoder and the HTTP transport.
 */
using System;
using System.Net;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Xml;

namespace Domain {
    /// <summary>
    /// WebHttpBehavior whose request formatter writes the bare request body with DataContractJsonSerializer,
    /// as WebMessageFormat.Json asks; Mono's own formatter fails on a bare JSON request body before sending.
    /// Replies are read by the behavior's own formatter.
    /// </summary>
    public class JsonRequestWebHttpBehavior : WebHttpBehavior {
        protected override IClientMessageFormatter GetRequestClientFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint) {
            // The operation must carry a WebInvoke attribute, since its template and verb shape
            // the request.
            WebInvokeAttribute invoke = operationDescription.Behaviors.Find<WebInvokeAttribute>();
            string address = endpoint.Address.Uri.AbsoluteUri.TrimEnd('/') + "/" + (invoke.UriTemplate ?? operationDescription.Name).TrimStart('/');
            return new JsonRequestFormatter(new Uri(address), invoke.Method ?? "POST");
        }

        private class JsonRequestFormatter : IClientMessageFormatter {
            private readonly Uri _address;
            private readonly string _method;

            public JsonRequestFormatter(Uri address, string method) {
                _address = address;
                _method = method;
            }

            public Message SerializeRequest(MessageVersion messageVersion, object[] parameters) {
                // Only the first argument becomes the body, so the operation needs at least one
                // parameter.
                object body = parameters[0];
                Message message = Message.CreateMessage(messageVersion, null, new JsonBodyWriter(body));
                message.Headers.To = _address;
                // Marks the body as JSON so the web encoder writes JSON rather than XML.
                message.Properties.Add(WebBodyFormatMessageProperty.Name, new WebBodyFormatMessageProperty(WebContentFormat.Json));
                var http = new HttpRequestMessageProperty { Method = _method };
                http.Headers[HttpRequestHeader.ContentType] = "application/json; charset=utf-8";
                message.Properties.Add(HttpRequestMessageProperty.Name, http);
                return message;
            }

            public object DeserializeReply(Message message, object[] parameters) {
                throw new NotSupportedException("Replies are read by the reply formatter.");
            }
        }

        private class JsonBodyWriter : BodyWriter {
            private readonly object _body;

            public JsonBodyWriter(object body) : base(true) {
                _body = body;
            }

            protected override void OnWriteBodyContents(XmlDictionaryWriter writer) {
                new DataContractJsonSerializer(_body.GetType()).WriteObject(writer, _body);
            }
        }
    }
}
