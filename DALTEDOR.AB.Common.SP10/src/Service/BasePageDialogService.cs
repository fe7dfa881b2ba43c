/*
 * Closes a SharePoint modal dialog from server code by emitting JavaScript that calls commitPopup
 * on the hosting frame with a string argument. CreateCloseOkScript builds the call, optionally
 * wrapped in a script tag, and CloseOk writes it to the current response and ends the request.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.Administration;
using System.Web;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
    public class BasePageDialogService
    {
        public virtual void CloseOk(string argument)
        {
            CheckHelper.CheckNull(argument, "argument");
            string height = CreateCloseOkScript(argument, true);
            HttpContext.Current.Response.Write(height);
            HttpContext.Current.Response.Flush();
            // Response.End stops the request, so nothing that follows CloseOk in the calling page
            // runs.
            HttpContext.Current.Response.End();
        }
        public virtual string CreateCloseOkScript(string argument, bool isScriptTagInsert)
        {
            CheckHelper.CheckNull(argument, "argument");
            string script =
                String.Format(
                "window.frameElement.commitPopup('{0}');", SPHttpUtility.EcmaScriptStringLiteralEncode(argument));
            if (isScriptTagInsert)
            {
                return
                    String.Format(
                    "<script type='text/javascript'>{0}</script>", script);
            }
            return script;
        }
    }
}
