/*
 * Runs a web service body and returns its outcome as a JSON string instead of letting exceptions
 * escape. Both methods log the description on entry, run the delegate and log the result. On
 * success they return status success with the result; on any exception they log it and return
 * status error with the message and stack trace, each followed by the inner exception's message
 * when there is one. RunServiceAction reports an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALTEDOR.Logging;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using DALTEDOR.Core;
using System.Collections;

namespace DALTEDOR.SharePoint.Interoperation
{
    /// <summary>
    /// Обертка для функций, вызываемых через веб-сервис
    /// </summary>
    public static class WebServiceResponseWrapper
    {
        public static string RunServiceFunc<T>(String description, Func<T> func)
        {
            ILog log = new Logger() { ApplicationName = "DALTEDOR.SharePoint.Interoperation" };
            log.Info(description, "");
            try
            {
                T res = func();
                // Enumerable results are logged as their items joined by comma and space, so a
                // list of 1 and 2 logs as 1, 2; a string is enumerable too, so ab logs as a, b.
                log.Info(description + ". Результат: " + (res is IEnumerable ? JoinResult(res as IEnumerable) : (object)res), "");
                var serviceResult = JsonHelper.ToJson(new[] { Pair.Create<String, Object>("status", "success"),
                    Pair.Create<String, Object>("result", res) });
                return serviceResult;
            }
            catch (Exception e)
            {
                log.Error("Произошла ошибка", e, "");
                // Only one level of inner exception is included, and the stackTrace entry appends
                // the inner message, not the inner stack trace.
                var errorResult = JsonHelper.ToJson(new[] { Pair.Create<String, Object>("status", "error"),
                                         Pair.Create<String, Object>("message", e.Message + " " + (e.InnerException != null ? e.InnerException.Message : "")),
                                         Pair.Create<String, Object>("stackTrace", e.StackTrace + "\n" + (e.InnerException != null ? e.InnerException.Message : "")) });
                return errorResult;
            }
        }

        private static string JoinResult(IEnumerable res)
        {
            // Convert.ToString turns a null item into an empty string, so null entries show as
            // blanks between separators.
            return res.Cast<object>().ConcatWith(", ", e => Convert.ToString(e));
        }

        public static string RunServiceAction(String description, Action action)
        {
            ILog log = new Logger() { ApplicationName = "DALTEDOR.SharePoint.Interoperation" };
            log.Info(description, "");
            try
            {
                action();
                log.Info(description + ". Результат: success", "");
                var serviceResult = JsonHelper.ToJson(new[] { Pair.Create<String, Object>("status", "success"),
                    Pair.Create<String, Object>("result", String.Empty) });
                return serviceResult;
            }
            catch (Exception e)
            {
                log.Error("Произошла ошибка", e, "");
                var errorResult = JsonHelper.ToJson(new[] { Pair.Create<String, Object>("status", "error"),
                                         Pair.Create<String, Object>("message", e.Message + " " + (e.InnerException != null ? e.InnerException.Message : "")),
                                         Pair.Create<String, Object>("stackTrace", e.StackTrace + "\n" + (e.InnerException != null ? e.InnerException.Message : "")) });
                return errorResult;
            }
        }

    }
}
