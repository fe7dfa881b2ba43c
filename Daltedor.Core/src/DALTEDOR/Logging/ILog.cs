/*
 * Logger implements this contract. The Info overloads take a message with an optional category or
 * extra values, and the Error overloads add the exception being reported.
 */
#region

using System;

#endregion

namespace DALTEDOR.Logging
{
    /// <summary>
    /// Журнал приложения. category - раздел журнала, args - дополнительные значения к сообщению.
    /// </summary>
    public interface ILog
    {
        void Info(string message);

        void Info(string message, string category);

        void Info(string message, object[] args, string category = "");

        /// <summary>
        /// format is filled from args using string.Format placeholders.
        /// </summary>
        void InfoFormat(string format, string category, params object[] args);

        void Error(string message, Exception exception);

        void Error(string message, Exception exception, string category);

        void Error(string message, Exception exception, object[] args);
    }
}
