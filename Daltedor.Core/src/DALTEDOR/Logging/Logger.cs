/*
 * Writes messages through log4net, looking up the logger by ApplicationName on every call, and
 * then raises an event for subscribers. Every overload funnels into Info(message, category) or
 * Error(message, exception, category). The events get the message without the category prefix but
 * with any args already appended.
 */
#region

using System;
using System.Linq;

#endregion

namespace DALTEDOR.Logging
{
    /// <summary>
    /// Журнал приложения через log4net: имя логгера - ApplicationName, сообщение - "[category] message args".
    /// Записанные сообщения также передаются подписчикам OnLogInfoMessage/OnLogErrorMessage (message, category).
    /// </summary>
    public class Logger : ILog
    {
        public Logger()
        {
        }

        public Logger(string applicationName)
        {
            ApplicationName = applicationName;
        }

        public string ApplicationName { get; set; }

        /// <summary>
        /// Raised after the log4net write. If a subscriber throws, the exception reaches the caller
        /// even though the entry has already been written.
        /// </summary>
        public event Action<string, string> OnLogInfoMessage;

        public event Action<string, string> OnLogErrorMessage;

        public void Info(string message)
        {
            Info(message, string.Empty);
        }

        public void Info(string message, string category)
        {
            GetLog().Info(Format(message, category));
            OnLogInfoMessage?.Invoke(message, category);
        }

        public void Info(string message, object[] args, string category = "")
        {
            Info(Append(message, args), category);
        }

        public void InfoFormat(string format, string category, params object[] args)
        {
            // If the format has more placeholders than args, string.Format throws FormatException
            // before anything is logged.
            Info(string.Format(format, args), category);
        }

        public void Error(string message, Exception exception)
        {
            Error(message, exception, string.Empty);
        }

        public void Error(string message, Exception exception, string category)
        {
            GetLog().Error(Format(message, category), exception);
            OnLogErrorMessage?.Invoke(message, category);
        }

        public void Error(string message, Exception exception, object[] args)
        {
            Error(Append(message, args), exception, string.Empty);
        }

        private log4net.ILog GetLog()
        {
            return log4net.LogManager.GetLogger(string.IsNullOrEmpty(ApplicationName) ? "DALTEDOR" : ApplicationName);
        }

        private static string Format(string message, string category)
        {
            return string.IsNullOrEmpty(category) ? message : "[" + category + "] " + message;
        }

        private static string Append(string message, object[] args)
        {
            // Example: "Saved" with args {1, null} gives "Saved 1 null". A null or empty args
            // array leaves the message as it is.
            return args == null || args.Length == 0 ? message : message + " " + string.Join(" ", args.Select(e => e ?? "null"));
        }
    }
}
