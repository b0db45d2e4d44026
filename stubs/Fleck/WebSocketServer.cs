// Stand-in for the Fleck WebSocket server library (not served here): the members CNISClient calls, handed on to WebSocketSharp-netstandard.
// This file: the server, listening with websocket-sharp's HttpListener so that clients may connect on any path.
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace Fleck
{
    /// <summary>
    /// A WebSocket server on one address and port (ws:// or wss://). Clients may connect on
    /// any path. Each new client is handed to the configuration action given to
    /// <see cref="Start"/>, which sets its callbacks.
    /// </summary>
    public class WebSocketServer : IDisposable
    {
        /// <summary>
        /// Thread-pool worker minimum set under Mono for wss (see <see cref="RaiseThreadPoolMinimum"/>).
        /// </summary>
        private const int MonoMinWorkerThreads = 64;

        private readonly object sync = new object();
        private readonly List<WebSocketConnection> connections = new List<WebSocketConnection>();
        private readonly string prefix;
        private readonly bool secure;
        private WebSocketSharp.Net.HttpListener listener;
        private Action<IWebSocketConnection> config;
        private bool disposed;

        /// <summary>
        /// Creates a server for a location such as "wss://0.0.0.0:33444". Nothing listens until
        /// <see cref="Start"/>.
        /// </summary>
        /// <param name="location">ws:// or wss:// URL; host 0.0.0.0 (or ::) listens on every IPv4 address.</param>
        /// <param name="supportDualStack">Accepted for compatibility; IPv6 dual-stack listening is not done here.</param>
        public WebSocketServer(string location, bool supportDualStack)
        {
            var uri = new Uri(location);
            if (uri.Scheme != "ws" && uri.Scheme != "wss")
            {
                throw new ArgumentException("The location must be a ws:// or wss:// URL: " + location, "location");
            }
            secure = uri.Scheme == "wss";
            IPAddress address;
            string host = uri.Host;
            if (IPAddress.TryParse(uri.Host.Trim('[', ']'), out address)
                && (address.Equals(IPAddress.Any) || address.Equals(IPAddress.IPv6Any)))
            {
                // websocket-sharp's wildcard host: bind to every address and accept any Host header.
                host = "+";
            }
            // A prefix path of "/" matches every request path.
            prefix = string.Format("{0}://{1}:{2}/", secure ? "https" : "http", host, uri.Port);
        }

        /// <summary>
        /// If true, a failing listener is closed and opened again (retrying each second until
        /// it works or the server is disposed); if false, the server stops accepting clients.
        /// </summary>
        public bool RestartAfterListenError { get; set; }

        /// <summary>
        /// The server certificate, with its private key; required for wss:// before <see cref="Start"/>.
        /// </summary>
        public X509Certificate2 Certificate { get; set; }

        /// <summary>
        /// Starts listening. For each new client, <paramref name="config"/> is called once
        /// (on a thread-pool thread) to set the connection's callbacks; then OnOpen,
        /// OnMessage and OnClose are raised for it.
        /// </summary>
        /// <exception cref="InvalidOperationException">Already started, or wss:// without a certificate.</exception>
        /// <exception cref="ObjectDisposedException">The server was disposed.</exception>
        public void Start(Action<IWebSocketConnection> config)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }
            lock (sync)
            {
                if (disposed)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }
                if (listener != null)
                {
                    throw new InvalidOperationException("The server is already started.");
                }
                if (secure && Certificate == null)
                {
                    throw new InvalidOperationException("A wss:// server needs a Certificate.");
                }
                this.config = config;
                listener = CreateListener();
            }
            RaiseThreadPoolMinimum();
            var thread = new Thread(AcceptLoop) { IsBackground = true, Name = "Fleck accept " + prefix };
            thread.Start();
            FleckLog.Write(LogLevel.Info, "Server started at " + prefix);
        }

        /// <summary>
        /// Stops listening, frees the port and closes every open connection (status 1001),
        /// raising their OnClose.
        /// </summary>
        public void Dispose()
        {
            WebSocketConnection[] open;
            lock (sync)
            {
                if (disposed)
                {
                    return;
                }
                disposed = true;
                open = connections.ToArray();
            }
            // The connections first: closing the listener drops their streams at once.
            foreach (var connection in open)
            {
                connection.Close();
            }
            lock (sync)
            {
                if (listener != null)
                {
                    CloseListener(listener);
                    listener = null;
                }
            }
            FleckLog.Write(LogLevel.Info, "Server stopped at " + prefix);
        }

        /// <summary>
        /// Makes and starts a listener with the certificate and TLS 1.2 (Mono's TLS, Node and
        /// browsers agree on nothing else). Called under the lock.
        /// </summary>
        private WebSocketSharp.Net.HttpListener CreateListener()
        {
            var created = new WebSocketSharp.Net.HttpListener();
            // All of websocket-sharp's messages come through; FleckLog.Level filters them.
            // Its own warnings about these two changes are not passed on.
            FleckLog.Muted = true;
            try
            {
                created.Log.Output = FleckLog.WriteWebSocketSharp;
                created.Log.Level = WebSocketSharp.LogLevel.Trace;
            }
            finally
            {
                FleckLog.Muted = false;
            }
            created.Prefixes.Add(prefix);
            if (secure)
            {
                created.SslConfiguration.ServerCertificate = Certificate;
                created.SslConfiguration.EnabledSslProtocols = SslProtocols.Tls12;
            }
            created.Start();
            return created;
        }

        /// <summary>
        /// Under Mono, SslStream has no asynchronous read of its own: each open wss connection
        /// keeps about two thread-pool threads blocked while it waits for data. With the pool's
        /// default minimum (one thread per core) a second client already waits seconds for new
        /// threads, so the minimum is raised to <see cref="MonoMinWorkerThreads"/> (never lowered),
        /// enough for about 30 clients.
        /// </summary>
        private void RaiseThreadPoolMinimum()
        {
            if (!secure || Type.GetType("Mono.Runtime") == null)
            {
                return;
            }
            int workers, completionPorts;
            ThreadPool.GetMinThreads(out workers, out completionPorts);
            if (workers < MonoMinWorkerThreads)
            {
                ThreadPool.SetMinThreads(MonoMinWorkerThreads, completionPorts);
                FleckLog.Write(LogLevel.Debug, "Thread-pool minimum raised to " + MonoMinWorkerThreads + " worker threads.");
            }
        }

        private static void CloseListener(WebSocketSharp.Net.HttpListener closing)
        {
            try
            {
                closing.Close();
            }
            catch (Exception ex)
            {
                FleckLog.Write(LogLevel.Warn, "Closing the listener failed.", ex);
            }
        }

        /// <summary>
        /// Takes requests until the server is disposed (or the listener fails and is not to be
        /// restarted), handing each to the thread pool.
        /// </summary>
        private void AcceptLoop()
        {
            while (true)
            {
                WebSocketSharp.Net.HttpListener current;
                lock (sync)
                {
                    if (disposed)
                    {
                        return;
                    }
                    current = listener;
                }
                WebSocketSharp.Net.HttpListenerContext context;
                try
                {
                    context = current.GetContext();
                }
                catch (Exception ex)
                {
                    if (!RestartListener(current, ex))
                    {
                        return;
                    }
                    continue;
                }
                ThreadPool.QueueUserWorkItem(state => Accept(context));
            }
        }

        /// <summary>
        /// After the listener failed: if restarting is wanted, replaces it, retrying each second.
        /// </summary>
        /// <returns>True if a new listener is in place; false if the loop is to end.</returns>
        private bool RestartListener(WebSocketSharp.Net.HttpListener failed, Exception error)
        {
            lock (sync)
            {
                if (disposed)
                {
                    return false;
                }
                if (!RestartAfterListenError)
                {
                    FleckLog.Write(LogLevel.Error, "Listener error; no longer accepting clients.", error);
                    return false;
                }
                FleckLog.Write(LogLevel.Warn, "Listener error; restarting the listener.", error);
                CloseListener(failed);
                listener = null;
            }
            while (true)
            {
                lock (sync)
                {
                    if (disposed)
                    {
                        return false;
                    }
                    try
                    {
                        listener = CreateListener();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        FleckLog.Write(LogLevel.Error, "Restarting the listener failed; retrying.", ex);
                    }
                }
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Upgrades one request to a WebSocket connection, lets the program configure it and opens it.
        /// Plain HTTP requests get 400.
        /// </summary>
        private void Accept(WebSocketSharp.Net.HttpListenerContext context)
        {
            WebSocketConnection connection = null;
            try
            {
                if (!context.Request.IsWebSocketRequest)
                {
                    context.Response.StatusCode = 400;
                    context.Response.Close();
                    return;
                }
                var socket = context.AcceptWebSocket(null).WebSocket;
                connection = new WebSocketConnection(socket, Remove);
                lock (sync)
                {
                    if (disposed)
                    {
                        AbortQuietly(context);
                        return;
                    }
                    connections.Add(connection);
                }
                config(connection);
                connection.Open();
            }
            catch (Exception ex)
            {
                FleckLog.Write(LogLevel.Error, "Accepting a client failed.", ex);
                if (connection != null)
                {
                    Remove(connection);
                }
                if (connection != null && connection.IsAvailable)
                {
                    connection.Close();
                }
                else
                {
                    AbortQuietly(context);
                }
            }
        }

        private static void AbortQuietly(WebSocketSharp.Net.HttpListenerContext context)
        {
            try
            {
                context.Response.Abort();
            }
            catch (Exception ex)
            {
                FleckLog.Write(LogLevel.Debug, "Dropping a client failed.", ex);
            }
        }

        private void Remove(WebSocketConnection connection)
        {
            lock (sync)
            {
                connections.Remove(connection);
            }
        }
    }
}
