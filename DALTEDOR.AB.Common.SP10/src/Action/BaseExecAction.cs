/*
 * Runs a page action behind a SharePoint long-operation progress page, then either closes the
 * dialog or redirects. ExecuteLongOp drives the fixed order CheckParamList, StartLongOp,
 * ExecuteActionLongOp, EndLongOp, and sends any failure other than a thread abort to ProcessError.
 * Subclasses override the empty hooks to validate input and do the work. The LongOpResult they
 * return sets the redirect target and its query string.
 */
using System;
using System.Web;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebControls;
using DALTEDOR.AB.Common.SP10.Entity;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Action
{
    public class BaseExecAction
    {
        protected virtual void CheckParamList(LayoutsPageBase page)
        {
        }

        protected virtual void ExecuteLongOp(LayoutsPageBase page, string actionCode, string userComment)
        {
            CheckHelper.CheckNull(page, "page");
            CheckHelper.CheckNull(actionCode, "actionCode");
            CheckHelper.CheckNull(userComment, "userComment");

            try
            {
                // Validation runs before StartLongOp, so a rejected parameter reaches ProcessError
                // before any progress page is started.
                CheckParamList(page);
                using (var spLongOp = StartLongOp(page))
                {
                    var longOpResult = ExecuteActionLongOp(page, actionCode, userComment);
                    EndLongOp(spLongOp, longOpResult, actionCode);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Ending or redirecting an ASP.NET response aborts the thread, and rethrowing
                // keeps that normal exit from being reported as an error.
                throw;
            }
            catch (Exception e)
            {
                ProcessError(e, page);
            }
        }

        protected virtual SPLongOperation StartLongOp(LayoutsPageBase page)
        {
            CheckHelper.CheckNull(page, "page");

            var spLongOp = new SPLongOperation(page);
            spLongOp.Begin();
            return spLongOp;
        }

        /// <summary>
        /// The default hook does no work and returns a result whose fields are all empty strings.
        /// </summary>
        protected virtual LongOpResult ExecuteActionLongOp(LayoutsPageBase page, string actionCode, string userComment) { return new LongOpResult(); }

        protected virtual void EndLongOp(SPLongOperation longOp, LongOpResult longOpResult, string actionCode)
        {
            CheckHelper.CheckNull(longOp, "longOp");
            CheckHelper.CheckNull(longOpResult, "longOpResult");
            CheckHelper.CheckNull(actionCode, "actionCode");

            var sRiseMessage = CreateMsgSuccessStd(actionCode);
            // In a dialog the popup is closed and given the success message, encoded as a
            // JavaScript string literal so quotes cannot break the script. Otherwise the browser
            // goes to DestinationPageURL, and UseSource lets a Source query parameter take
            // precedence.
            if (SPContext.Current.IsPopUI)
            {
                longOp.EndScript(string.Format("window.frameElement.commitPopup('{0}');", SPHttpUtility.EcmaScriptStringLiteralEncode(sRiseMessage)));
            }
            else
            {
                var sQueryString = CreateEndLongOpQueryString(longOpResult);
                longOp.End(longOpResult.DestinationPageURL, SPRedirectFlags.Trusted | SPRedirectFlags.UseSource, HttpContext.Current, sQueryString);
            }
        }

        private static string CreateEndLongOpQueryString(LongOpResult longOpResult)
        {
            CheckHelper.CheckNull(longOpResult, "longOpResult");

            // With Message "Done" and the other fields empty, this yields
            // Message=Done&NextUrl=&LinkText=&LinkUrl=; ShortMessage is not sent.
            string sQueryString =
                "Message=" + SPEncode.UrlEncode(longOpResult.Message) +
                "&NextUrl=" + SPEncode.UrlEncode(longOpResult.NextUrl) +
                "&LinkText=" + SPEncode.UrlEncode(longOpResult.LinkText) +
                "&LinkUrl=" + SPEncode.UrlEncode(longOpResult.LinkUrl);
            return sQueryString;
        }


        protected virtual string CreateMsgSuccessStd(string actionCode)
        {
            CheckHelper.CheckNull(actionCode, "actionCode");

            // The text is a fixed Russian sentence saying the action succeeded, with the action
            // code in double quotes.
            return string.Format(@"Действие ""{0}"" успешно выполнено.", actionCode);
        }

        protected virtual void ProcessError(Exception e, LayoutsPageBase page)
        {
            CheckHelper.CheckNull(page, "page");
            CheckHelper.CheckNull(e, "e");
            SPUtility.TransferToErrorPage(e.Message);
        }
    }
}
