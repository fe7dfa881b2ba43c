/*
 * Shows a waiting screen with progress text, then sends the browser on to SyncResults.aspx, where
 * the synchronization actually runs, passing along the current query string so the caller's list
 * name arrives there unchanged.
 */
using Microsoft.SharePoint.WebControls;
using System;
using System.Web;
using System.Web.UI.WebControls;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.Logging;
using DALTEDOR.Security;
using DALTEDOR.XMLLoading.Initialization;
using DALTEDOR.SharePoint.Unity;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.XMLLoading.Repository;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.XMLLoading.Layouts.DALTEDOR.XMLLoading
{
    public class Sync : LayoutsPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            using (SPLongOperation SPLongOperation = new SPLongOperation(Page))
            {
                SPLongOperation.LeadingHTML = "Выполняется синхронизация списка...";
                SPLongOperation.TrailingHTML = "Пожалуйста, подождите завершения синхронизации";
                SPLongOperation.Begin();

                string redirectURL = SPUtility.ConcatUrls(Web.Url, "/_layouts/15/DALTEDOR.XMLLoading/SyncResults.aspx");
                // The raw query string is appended as is, so ListInternalName and any other
                // parameters carry over to the results page.
                redirectURL = redirectURL + "?" + ClientQueryString;
                SPLongOperation.End(redirectURL);
            }
        }
    }
}
