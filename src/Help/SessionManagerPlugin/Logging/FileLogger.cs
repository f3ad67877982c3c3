using System;
using System.Diagnostics;
using System.IO;

namespace torneTec.Help.SessionManagerPlugin.Logging
{
    /// <summary>
    /// Logger class for logging the messages of type <c>string</c> or <c>Exception</c> to a log file.
    /// The parameter controls the type of message:
    /// MessageType.Info
    /// MessageType.Warning
    /// MessageType.Error
    /// </summary>
    public class FileLogger : ILogger
    {
        private const string LogMessageTimeStampFormat = "yyyy-MM-dd HH:mm:ss:fff";
        private readonly string pathToLogFile;
        private readonly bool enabledLogging;
        private string identifier;

        public FileLogger(string pathToLogFile)
        {
            this.pathToLogFile = pathToLogFile;
            // Decided once; if the path has no directory part, every later Log call is silently
            // skipped.
            this.enabledLogging = this.Initialize();
        }

        /// <summary>
        /// Initializes the variables associated with the logger.
        /// </summary>
        public bool Initialize()
        {
            var currentProcess = Process.GetCurrentProcess();
            this.identifier = string.Format("{0} ({1})", currentProcess.ProcessName, currentProcess.Id);

            // Only the folder is prepared; the file itself is created by the first append in Log.
            if (!File.Exists(pathToLogFile))
            {
                var logDirectory = Path.GetDirectoryName(pathToLogFile);
                if (string.IsNullOrEmpty(logDirectory))
                {
                    return false;
                }

                if (!Directory.Exists(logDirectory))
                {
                    Directory.CreateDirectory(logDirectory);
                }
            }

            return true;
        }

        /// <summary>
        /// Logs the message into the log file that is present at the <c>pathToLogFile</c>
        /// </summary>
        /// <param name="message">Message to be logged into the file</param>
        /// <param name="severity">Type of message: Info, Warning, Error</param>
        public void Log(string message, MessageType severity)
        {
            if (!this.enabledLogging)
            {
                return;
            }

            try
            {
                // Serializes writers within this process only; other processes are kept out by the
                // lock probe below.
                lock (this)
                {
                    // Best effort, we might see a not valid state,
                    // but in most cases when called consequently we
                    // should see a valid state in below line
                    if (File.Exists(this.pathToLogFile) && FileLogger.IsFileLocked(this.pathToLogFile))
                    {
                        return;
                    }

                    // Must run inside Log so the stack depth matches the frame GetLogLocation
                    // expects.
                    message = GetLogLocation() + message;
                    using (var writer = new StreamWriter(this.pathToLogFile, true))
                    {
                        // One tab-separated line: timestamp, process name with id, severity, then
                        // the calling method and message.
                        string line = string.Join("\t", new[]
                        {
                            DateTime.Now.ToString(LogMessageTimeStampFormat),
                            this.identifier,
                            severity.ToString(),
                            message
                        });

                        writer.WriteLine(line);
                        writer.Flush();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Logs the message of exception type into the log file that is present at the <c>pathToLogFile</c>
        /// </summary>
        /// <param name="message">Message to be logged into the file</param>
        /// <param name="severity">Type of message: Info, Warning, Error</param>
        public void Log(Exception exception, MessageType severity)
        {
            // A null exception throws here, before the guarded write.
            this.Log(exception.ToString(), severity);
        }

        private static string GetLogLocation()
        {
            var enclosingType = string.Empty;
            try
            {
                var trace = new StackTrace();
                var className = "<UnknownClass>";
                // Frame 0 is this method and frame 1 is Log(string); frame 2 is its caller, or
                // Log(Exception), whose caller is frame 3. Inlining can shift the frame.
                var frame = trace.GetFrame(2).GetMethod().DeclaringType == typeof(FileLogger) ? 3 : 2;
                var declaringType = trace.GetFrame(frame).GetMethod().DeclaringType;
                if (declaringType != null)
                {
                    className = declaringType.Name;
                }
                var methodName = trace.GetFrame(frame).GetMethod().Name;
                enclosingType = className + "." + methodName + ": ";
            }
            catch (Exception)
            {
            }

            return enclosingType;
        }

        private static bool IsFileLocked(string pathToFile)
        {
            FileStream stream = null;
            var file = new FileInfo(pathToFile);
            try
            {
                // Any open failure, including a missing file or denied access, counts as locked.
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (Exception)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            //file is not locked
            return false;
        }
    }
}
