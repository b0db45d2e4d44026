// Stand-in for the Fleck WebSocket server library (not served here): the members CNISClient calls, handed on to WebSocketSharp-netstandard.
// This file: a connection backed by one server-side websocket-sharp WebSocket.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Fleck
{
    /// <summary>
    /// A client connection: raises the program's callbacks from websocket-sharp's events and
    /// writes queued messages in order on the thread pool.
    /// </summary>
    internal sealed class WebSocketConnection : IWebSocketConnection
    {
        private readonly WebSocketSharp.WebSocket socket;
        private readonly Action<WebSocketConnection> closed;
        private readonly object sendLock = new object();
        private Task lastSend = Task.FromResult(true);
        private int opened;
        private int closeRaised;

        /// <param name="socket">The accepted, not yet opened, server-side websocket.</param>
        /// <param name="closed">Called once when this connection has closed (or failed to open).</param>
        internal WebSocketConnection(WebSocketSharp.WebSocket socket, Action<WebSocketConnection> closed)
        {
            this.socket = socket;
            this.closed = closed;
            OnOpen = () => { };
            OnClose = () => { };
            OnMessage = message => { };
        }

        /// <inheritdoc/>
        public Action OnOpen { get; set; }

        /// <inheritdoc/>
        public Action OnClose { get; set; }

        /// <inheritdoc/>
        public Action<string> OnMessage { get; set; }

        /// <inheritdoc/>
        public bool IsAvailable
        {
            get { return socket.ReadyState == WebSocketSharp.WebSocketState.Open; }
        }

        /// <inheritdoc/>
        public Task Send(string message)
        {
            lock (sendLock)
            {
                // Each write waits for the one before it, so the order of Send calls is kept
                // without the caller waiting for the network.
                lastSend = lastSend.ContinueWith(previous => Write(message), CancellationToken.None,
                    TaskContinuationOptions.None, TaskScheduler.Default);
                return lastSend;
            }
        }

        /// <summary>
        /// Completes the handshake and starts receiving. Raises <see cref="OnOpen"/> on this
        /// thread; messages then arrive on thread-pool threads, one at a time.
        /// </summary>
        internal void Open()
        {
            socket.OnOpen += (sender, e) =>
            {
                Interlocked.Exchange(ref opened, 1);
                Invoke("OnOpen", OnOpen);
            };
            socket.OnMessage += (sender, e) =>
            {
                if (e.IsText)
                {
                    string data = e.Data;
                    Action<string> handler = OnMessage;
                    if (handler != null)
                    {
                        Invoke("OnMessage", () => handler(data));
                    }
                }
            };
            // websocket-sharp has already logged the cause at its own level.
            socket.OnError += (sender, e) => FleckLog.Write(LogLevel.Warn, "WebSocket error: " + e.Message, e.Exception);
            socket.OnClose += (sender, e) => RaiseClose();
            socket.Accept();
            if (Volatile.Read(ref opened) == 0)
            {
                // The handshake failed: websocket-sharp has answered and dropped the client
                // without an OnOpen or OnClose.
                FleckLog.Write(LogLevel.Warn, "WebSocket handshake failed; connection dropped.");
                if (Interlocked.Exchange(ref closeRaised, 1) == 0)
                {
                    closed(this);
                }
            }
        }

        /// <summary>
        /// Closes the connection with status 1001 (going away) once the messages already
        /// queued are written (waiting at most a second for them), then waits briefly for the
        /// client's reply.
        /// </summary>
        internal void Close()
        {
            Task pending;
            lock (sendLock)
            {
                pending = lastSend;
            }
            try
            {
                pending.Wait(1000);
            }
            catch (AggregateException)
            {
                // Already logged by Write.
            }
            try
            {
                if (socket.ReadyState == WebSocketSharp.WebSocketState.Open)
                {
                    socket.Close(WebSocketSharp.CloseStatusCode.Away, "Server stopping");
                }
            }
            catch (Exception ex)
            {
                FleckLog.Write(LogLevel.Warn, "Closing a WebSocket failed.", ex);
            }
        }

        private void Write(string message)
        {
            if (!IsAvailable)
            {
                FleckLog.Write(LogLevel.Warn, "Message sent after the connection closed; dropped.");
                return;
            }
            try
            {
                socket.Send(message);
            }
            catch (Exception ex)
            {
                FleckLog.Write(LogLevel.Error, "Sending a WebSocket message failed.", ex);
                throw;
            }
        }

        private void RaiseClose()
        {
            if (Interlocked.Exchange(ref closeRaised, 1) != 0)
            {
                return;
            }
            closed(this);
            Invoke("OnClose", OnClose);
        }

        /// <summary>
        /// Runs one of the program's callbacks, logging (not passing on) what it throws.
        /// </summary>
        private static void Invoke(string name, Action callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception ex)
            {
                FleckLog.Write(LogLevel.Error, "Application error in " + name + ".", ex);
            }
        }
    }
}
