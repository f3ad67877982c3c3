using System;

namespace torneTec.Help.SessionManagerPlugin.Logging
{
    /// <summary>
    /// Interface outlining functions to manage logging.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Implementations are expected to be callable from any thread and not to throw.
        /// </summary>
        void Log(Exception message, MessageType severity);

        void Log(string message, MessageType severity);
    }

    /// <summary>
    /// Enum definining the type of message
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Values start at 1, so a default zero value prints as 0 in the log.
        /// </summary>
        Info = 1,
        Warning = 2,
        Error = 3
    }
}
