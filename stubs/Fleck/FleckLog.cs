// Stand-in for the Fleck WebSocket server library (not served here): the members CNISClient calls, handed on to WebSocketSharp-netstandard.
// This file: the log levels and the static log hook that the stand-in and websocket-sharp write through.
using System;

namespace Fleck
{
    /// <summary>
    /// Severity of a log message, lowest first.
    /// </summary>
    public enum LogLevel
    {
        Debug,
        Info,
        Warn,
        Error
    }

    /// <summary>
    /// Where the server's log messages go. Messages below <see cref="Level"/> are dropped;
    /// the rest are handed to <see cref="LogAction"/>.
    /// </summary>
    public static class FleckLog
    {
        /// <summary>
        /// The lowest level that is passed on to <see cref="LogAction"/>. Info unless set.
        /// </summary>
        public static LogLevel Level = LogLevel.Info;

        /// <summary>
        /// Receives each message at or above <see cref="Level"/>: its level, its text and the
        /// exception it is about (null if none). Writes to the console unless set.
        /// </summary>
        public static Action<LogLevel, string, Exception> LogAction = (level, message, ex) =>
        {
            Console.WriteLine("{0} [{1}] {2} {3}", DateTime.Now, level, message, ex);
        };

        /// <summary>
        /// While true on a thread, websocket-sharp's messages from that thread are dropped.
        /// </summary>
        [ThreadStatic]
        internal static bool Muted;

        /// <summary>
        /// Hands a message to <see cref="LogAction"/> if its level is at or above <see cref="Level"/>.
        /// A throwing or missing log action never reaches the caller.
        /// </summary>
        internal static void Write(LogLevel level, string message, Exception ex = null)
        {
            var action = LogAction;
            if (level < Level || action == null)
            {
                return;
            }
            try
            {
                action(level, message, ex);
            }
            catch
            {
                // Logging must not break the server.
            }
        }

        /// <summary>
        /// Output hook for websocket-sharp's logger: maps its six levels onto the four here
        /// (Trace to Debug, Fatal to Error) and writes the message.
        /// </summary>
        internal static void WriteWebSocketSharp(WebSocketSharp.LogData data, string path)
        {
            if (Muted)
            {
                return;
            }
            LogLevel level;
            switch (data.Level)
            {
                case WebSocketSharp.LogLevel.Trace:
                case WebSocketSharp.LogLevel.Debug:
                    level = LogLevel.Debug;
                    break;
                case WebSocketSharp.LogLevel.Info:
                    level = LogLevel.Info;
                    break;
                case WebSocketSharp.LogLevel.Warn:
                    level = LogLevel.Warn;
                    break;
                default:
                    level = LogLevel.Error;
                    break;
            }
            Write(level, "websocket-sharp: " + data.Message);
        }
    }
}
