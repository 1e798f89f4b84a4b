// Stand-in for the product's CB server (the real server is not rebuilt).
// An HttpListener on http://127.0.0.1:{port}/ that accepts POST <anything>/json/request with the JSON of CBAPIRequest
// and answers CBAPIResponse JSON (HTTP 200, application/json), computed by the handlers over the in-memory store.
// It also serves /auth0/... as the Auth0 tenant the Auth0 stand-in signs in against (Auth0Tenant.cs).

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    /// <summary>
    /// The CB server stand-in. Tests use it in-process:
    /// <code>
    /// using (var server = new StandInServer())          // data.json next to the assembly
    /// {
    ///     int port = server.Start();                     // a free port; or Start(8731)
    ///     // client ServerAddress = server.BaseAddress  ("http://127.0.0.1:{port}/")
    ///     var matter = server.Store.GetObject(id);       // check what was saved
    /// }
    /// </code>
    /// </summary>
    public class StandInServer : IDisposable
    {
        private readonly Dictionary<string, HandlerInfo> _handlers;
        private HttpListener _listener;
        private Thread _loop;

        /// <summary>Loads the default data file (data.json next to the CBServer assembly).</summary>
        public StandInServer() : this(CBStore.DefaultDataFile)
        {
        }

        /// <summary>Loads the given data file (null: the default one).</summary>
        public StandInServer(string dataFile) : this(CBStore.Load(dataFile ?? CBStore.DefaultDataFile))
        {
        }

        /// <summary>Serves the given store.</summary>
        public StandInServer(CBStore store)
        {
            Store = store ?? throw new ArgumentNullException(nameof(store));
            _handlers = DiscoverHandlers(new Handlers(Store));
        }

        /// <summary>The state the server holds (users, settings, object types, objects, files, sessions).</summary>
        public CBStore Store { get; }

        /// <summary>The port listened on (0 before Start).</summary>
        public int Port { get; private set; }

        /// <summary>"http://127.0.0.1:{port}/" once started.</summary>
        public string BaseAddress => Port == 0 ? null : $"http://127.0.0.1:{Port}/";

        /// <summary>Where to write one line per request (null: no log). Main sets Console.Out.</summary>
        public TextWriter Log { get; set; }

        /// <summary>The request methods that have a handler.</summary>
        public IReadOnlyCollection<string> HandledMethods => _handlers.Keys.ToList();

        public bool IsRunning => _listener != null && _listener.IsListening;

        /// <summary>Starts listening on http://127.0.0.1:{port}/ (port 0: a free port). Returns the port.</summary>
        public int Start(int port = 0)
        {
            if (IsRunning) throw new InvalidOperationException("The CB server stand-in is already running.");
            if (port == 0) port = FindFreePort();

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            _listener = listener;
            Port = port;

            _loop = new Thread(() => AcceptLoop(listener)) { IsBackground = true, Name = "CBServer stand-in" };
            _loop.Start();
            return port;
        }

        public void Stop()
        {
            var listener = _listener;
            _listener = null;
            if (listener == null) return;
            try
            {
                listener.Stop();
                listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
            _loop?.Join(TimeSpan.FromSeconds(5));
            _loop = null;
        }

        public void Dispose() => Stop();

        public static int FindFreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            try
            {
                return ((IPEndPoint)l.LocalEndpoint).Port;
            }
            finally
            {
                l.Stop();
            }
        }

        private void AcceptLoop(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    break;
                }
                catch (HttpListenerException)
                {
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                catch (InvalidOperationException)
                {
                    break;
                }

                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            try
            {
                var req = context.Request;
                var path = req.Url.AbsolutePath.TrimEnd('/');
                if (path.StartsWith("/auth0/", StringComparison.OrdinalIgnoreCase))
                {
                    var (status, reply) = new Auth0Tenant(Store).Answer(req, path);
                    WriteHttp(context, status, "application/json; charset=utf-8", reply);
                    return;
                }
                if (!string.Equals(req.HttpMethod, "POST", StringComparison.OrdinalIgnoreCase)
                    || !path.EndsWith("/json/request", StringComparison.OrdinalIgnoreCase))
                {
                    WriteHttp(context, 404, "text/plain; charset=utf-8",
                        "CB server stand-in: only POST <address>/json/request is served.");
                    return;
                }

                string body;
                // The Content-Type is ignored on purpose: Mono's WCF labels the JSON body application/xml.
                using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                var json = Process(body);
                WriteHttp(context, 200, "application/json; charset=utf-8", json);
            }
            catch (Exception ex)
            {
                try
                {
                    WriteHttp(context, 200, "application/json; charset=utf-8",
                        Wire.WriteResponse(ErrorCodes.InternalError, "CB server stand-in error: " + ex.Message, null));
                }
                catch
                {
                    // the connection is gone
                }
            }
        }

        private static void WriteHttp(HttpListenerContext context, int status, string contentType, string text)
        {
            var bytes = new UTF8Encoding(false).GetBytes(text);
            var resp = context.Response;
            resp.StatusCode = status;
            resp.ContentType = contentType;
            resp.ContentLength64 = bytes.Length;
            resp.OutputStream.Write(bytes, 0, bytes.Length);
            resp.OutputStream.Close();
            resp.Close();
        }

        /// <summary>
        /// Answers one request body with the reply body (no HTTP involved). Public so that a test can drive the
        /// dispatch directly.
        /// </summary>
        public string Process(string requestBody)
        {
            RequestContext ctx;
            try
            {
                ctx = Wire.ParseRequest(requestBody ?? "");
            }
            catch (Exception ex)
            {
                Log?.WriteLine($"(malformed request) -> {ErrorCodes.MalformedRequest}");
                return Wire.WriteResponse(ErrorCodes.MalformedRequest, "Malformed request: " + ex.Message, null);
            }

            ctx.Store = Store;
            int code = 0;
            string text = null;
            JToken[] parms = null;
            try
            {
                parms = Dispatch(ctx);
            }
            catch (CBServerException ex)
            {
                code = ex.ErrorCode;
                text = ex.Message;
                parms = ex.Parms;
            }
            catch (Exception ex)
            {
                code = ErrorCodes.InternalError;
                text = $"CB server stand-in error in {ctx.RequestMethod}: {ex.GetType().Name}: {ex.Message}";
            }

            Log?.WriteLine($"{ctx.RequestMethod} ({ctx.RequestType}, {ctx.Count} parms) -> {code}{(text == null ? "" : " " + text)}");
            return Wire.WriteResponse(code, text, parms);
        }

        private JToken[] Dispatch(RequestContext ctx)
        {
            var method = ctx.RequestMethod ?? "";
            if (!_handlers.TryGetValue(method, out var handler))
            {
                throw new CBServerException(ErrorCodes.MethodNotHandled, ErrorCodes.MethodNotHandledPrefix + method);
            }

            // Login-type calls carry an empty SessionId; every other call needs a session handed out and still open.
            ctx.Session = Store.GetSession(ctx.SessionId);
            if (!ctx.IsLoginType && !handler.Attribute.NoSession && ctx.Session == null)
            {
                throw new CBServerException(ErrorCodes.NotLoggedIn, ErrorCodes.NotLoggedInText);
            }
            if (ctx.Session != null && !string.IsNullOrEmpty(ctx.AuthToken) && ctx.AuthToken != ctx.Session.AccessToken)
            {
                throw new CBServerException(ErrorCodes.NotLoggedIn, "The request's AuthToken is not the one of its session.");
            }

            try
            {
                return (JToken[])handler.Method.Invoke(handler.Target, new object[] { ctx }) ?? new JToken[0];
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        private sealed class HandlerInfo
        {
            public object Target;
            public MethodInfo Method;
            public WireMethodAttribute Attribute;
        }

        // Every method `JToken[] M(RequestContext)` of Handlers marked [WireMethod("name")] answers that request method.
        private static Dictionary<string, HandlerInfo> DiscoverHandlers(object target)
        {
            var map = new Dictionary<string, HandlerInfo>(StringComparer.Ordinal);
            foreach (var m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                foreach (WireMethodAttribute a in m.GetCustomAttributes(typeof(WireMethodAttribute), false))
                {
                    if (map.ContainsKey(a.Name)) throw new InvalidOperationException("Two handlers for " + a.Name);
                    map[a.Name] = new HandlerInfo { Target = target, Method = m, Attribute = a };
                }
            }
            return map;
        }
    }

    /// <summary>Marks a handler of <see cref="Handlers"/> for a wire RequestMethod name.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class WireMethodAttribute : Attribute
    {
        public WireMethodAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>The method is answered without an open session whatever its RequestType (login-family checks).</summary>
        public bool NoSession { get; set; }
    }
}
