// Stand-in for the Fleck WebSocket server library (not served here): the members CNISClient calls, handed on to WebSocketSharp-netstandard.
// This file: one client's connection as the program sees it.
using System;
using System.Threading.Tasks;

namespace Fleck
{
    /// <summary>
    /// One client connected to a <see cref="WebSocketServer"/>. The callbacks are set in the
    /// configuration action given to <see cref="WebSocketServer.Start"/>.
    /// </summary>
    public interface IWebSocketConnection
    {
        /// <summary>
        /// Called once when the handshake is done, before any <see cref="OnMessage"/>.
        /// </summary>
        Action OnOpen { get; set; }

        /// <summary>
        /// Called once when the connection has closed, from either side.
        /// </summary>
        Action OnClose { get; set; }

        /// <summary>
        /// Called for each text message, one at a time and in the order the client sent them.
        /// The next message waits until this callback returns.
        /// </summary>
        Action<string> OnMessage { get; set; }

        /// <summary>
        /// Queues a text message to the client. Never blocks: may be called from any thread,
        /// including while an <see cref="OnMessage"/> callback of this connection is running.
        /// Messages go out in the order Send was called.
        /// </summary>
        /// <returns>A task that completes when the message has been written (or dropped because the connection is closed).</returns>
        Task Send(string message);

        /// <summary>
        /// True while the connection is open.
        /// </summary>
        bool IsAvailable { get; }
    }
}
