using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Common
{
    /// <summary>
    /// Helper class for handling logging.  Use LogError and LogWarning methods to queue a log message on a background thread.  Use LogException to log exceptions, and LogInfo to log line items (page name, device selected, push button, etc)
    /// </summary>
    public static class Logger
    {
        private static LinkedList<ILogHandler> oLogHandlers = new LinkedList<ILogHandler>();
        private static LinkedList<Pair<string, LogLevel>> oMessageQueue = new LinkedList<Pair<string, LogLevel>>();
        private static bool oIsLoggingEnabled = true;
        private static Thread logThread;

        /// <summary>
        /// Returns if logging is enabled
        /// </summary>
        /// <returns></returns>
        public static bool GetIsLogginEnabled()
        {
            return oIsLoggingEnabled;
        }

        /// <summary>
        /// Enables or disables logging
        /// </summary>
        /// <param name="isEnabled">If true, logging is enabled</param>
        public static void SetIsLoggingEnabled(bool isEnabled)
        {
            // The handler list doubles as the lock for the enabled flag, the queue and logThread,
            // so all three change together.
            lock (oLogHandlers)
            {
                oIsLoggingEnabled = isEnabled;
            }
        }
        /// <summary>
        /// Adds a log handler
        /// </summary>
        /// <param name="handler"></param>
        public static void AddHandler(ILogHandler handler)
        { 
            lock(oLogHandlers)
            {
                oLogHandlers.AddLast(handler);
            }
        }

        /// <summary>
        /// Removes a log handler
        /// </summary>
        /// <param name="handler"></param>
        public static void RemoveHandler(ILogHandler handler)
        { 
            lock(oLogHandlers)
            {
                oLogHandlers.Remove(handler);
            }
        }

        /// <summary>
        /// Logs an error message
        /// </summary>
        /// <param name="msg"></param>
        public static void LogError(string msg)
        {
            LogMessage(msg, LogLevel.Error);
        }

        /// <summary>
        /// Logs an exception
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="msg">Any addition message to be logged</param>
        public static void LogException(Exception ex, string msg = null)

        {
            LogMessage(FormatException(ex, msg), LogLevel.Error);
        }

        /// <summary>
        /// Logs a warning message
        /// </summary>
        /// <param name="msg"></param>
        public static void LogWarning(string msg)
        {
            LogMessage(msg, LogLevel.Warning);
        }

        /// <summary>
        /// Logs an info message.
        /// </summary>
        /// <param name="msg"></param>
        public static void LogInfo(string msg)
        { 
            LogMessage(msg, LogLevel.Info);
        }

        /// <summary>
        /// Formats an exception to log data
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private static string FormatException(Exception ex, string msg = null)
        {
            StringBuilder builder = new StringBuilder();
            if (!string.IsNullOrEmpty(msg))
                builder.AppendLine(msg);

            // The loop walks the whole InnerException chain, outermost first, one message per
            // line; only the outermost stack trace is written.
            Exception innerException = ex;
            while (innerException != null)
            {
                builder.AppendLine(innerException.Message);
                
                innerException = innerException.InnerException;
            }

            builder.AppendLine(ex.StackTrace);
            return builder.ToString();
        }

        /// <summary>
        /// Handles sending the log messages.  This method runs on a background thread.  When it has processed all of the messages in the queue, it will stop working.
        /// </summary>
        private static void OnLogMessageQueue()
        {
            List<Pair<string, LogLevel>> messages = new List<Pair<string, LogLevel>>();
            lock (oLogHandlers)
            {
                // Take the whole queue and clear it under the lock, so handlers run outside it and
                // callers can keep queueing while this batch is written.
                messages = oMessageQueue.ToList();
                oMessageQueue.Clear();
            }

            foreach (Pair<string, LogLevel> kvp in messages)
            {
                string message = kvp.Value1;
                LogLevel logLevel = kvp.Value2;

                StringBuilder builder = new StringBuilder();
                builder.Append("\t");
                switch (logLevel)
                {
                    case LogLevel.Error:
                        builder.Append("Error: ");
                        break;
                    case LogLevel.Info:
                        builder.Append("Info: ");
                        break;
                    case LogLevel.Warning:
                        builder.Append("Warning: ");
                        break;
                }


                // The hh format is a 12-hour clock with no AM/PM marker, so 09:00 and 21:00 print
                // the same.
                builder.AppendLine(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));

                builder.AppendLine(message);

                // The handler list is copied under the lock, so handlers can be added or removed
                // while a message is being written.
                LinkedList<ILogHandler> oCopyLogHandlers = new LinkedList<ILogHandler>();
                lock (oLogHandlers)
                {
                    foreach (ILogHandler handler in oLogHandlers)
                    {
                        oCopyLogHandlers.AddLast(handler);
                    }
                }

                string metaInfoMsg = null;
                foreach (ILogHandler handler in oCopyLogHandlers)
                {
                    if(handler.IncludeMetaInfoInMessages)
                    {
                        // The formatted text is built once per message and shared by every handler
                        // that wants the level and timestamp prefix.
                        if (metaInfoMsg == null)
                        {
                            metaInfoMsg = builder.ToString();
                        }
                        handler.LogMessage(metaInfoMsg);
                    }
                    else
                    { 
                        // Handlers that do not want meta info get the raw message, with no level
                        // or timestamp.
                        handler.LogMessage(message);
                    }
                }
            }

            // Clear logThread under the lock before calling StartLogThread, or the restart check
            // would still see a running thread and leave newly queued messages waiting.
            lock (oLogHandlers)
            {
                logThread = null;
            }

            // Messages queued while this batch was being written get a fresh thread here; the
            // chain stops only when the queue is empty, logging is off, or no handler is left.
            StartLogThread();
        }

        /// <summary>
        /// Handles logging a log message request
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="level"></param>
        private static void LogMessage(string msg, LogLevel level)
        {
            lock(oLogHandlers)
            {
                // With logging off or no handlers, messages are dropped, not held, so handlers
                // added later never see earlier messages.
                if (!oIsLoggingEnabled)
                    return;
                if (oLogHandlers.Count == 0)
                    return;

                oMessageQueue.AddLast(new Pair<string, LogLevel>(msg, level));
            }

            

            StartLogThread();
        }

        private static void StartLogThread()
        {
            Thread thread = null;
            lock (oLogHandlers)
            {
                if (!oIsLoggingEnabled)
                    return;
                if (oLogHandlers.Count == 0)
                    return;

                // The logThread check keeps at most one worker alive, so messages reach the
                // handlers in the order they were queued.
                if (oMessageQueue.Count > 0 && logThread == null)
                {
                    thread = new Thread(OnLogMessageQueue);
                    thread.IsBackground = true;
                    logThread = thread;
                }
            }

            if (thread != null)
            {
                // The thread is started outside the lock, so a worker that begins at once cannot
                // block on a lock its starter still holds.
                thread.Start();
            }
        }

        public static void WriteStampedLogFile(string logFolderPath, string contents)
        {
            // Tick count in the name keeps files from overwriting each other unless two are
            // written within the same tick.
            string fileName = Path.Combine(logFolderPath, "StampedLog_" + DateTime.Now.Ticks.ToString() + ".txt");

            try
            {
                if (!Directory.Exists(logFolderPath))
                    Directory.CreateDirectory(logFolderPath);
                File.WriteAllText(fileName, contents);
            }
            catch (Exception ex)
            {
                // A failed write is sent to the queued logger rather than thrown, so callers never
                // see the IO error.
                Logger.LogException(ex);
            }
        }
    }
}
