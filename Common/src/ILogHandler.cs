/*
 * Defines LogLevel and a logger whose LogMessage takes only text, with no LogLevel argument.
 */
namespace Common
{
    public enum LogLevel
    {
        Info,
        Warning,
        Error,
    }

    public interface ILogHandler
    {
        bool IncludeMetaInfoInMessages { get; }

        void LogMessage(string msg);
    }
}
