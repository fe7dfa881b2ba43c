/*
 * Serves a page that reads a list id from the current request's query string and passes it, with
 * the current web and request context, to a report service. Any exception from either step sends
 * the user to the SharePoint error page.
 */
using DALTEDOR.Typical.BL.Service;
using DALTEDOR.SharePoint.UI.Service;
using Microsoft.SharePoint.WebControls;
using System;
using Microsoft.SharePoint.Utilities;
using System.Web;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointReporting2013
{
    public partial class exportToExcel : LayoutsPageBase
    {
        /// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender">Object-Sender</param>
        /// <param name="e">Args e</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // One handler covers both steps, so a bad or missing list id and a failed report both
            // end on the error page.
            try
            {
                //Get value of listId from query string
                Guid listId = QueryStringVariableServiceInst.GetListId(HttpContext.Current);
                CreateListReportServiceInst.Create(HttpContext.Current, this.Web, listId);
            }
            catch (Exception ex)
            {
                // The message gets ex.ToString(), which adds the exception type and stack trace to
                // the fixed text.
                SPUtility.TransferToErrorPage(
                    "Произошла ошибка при формировании отчета. " + ex.ToString()
                );
            }
        }

        public CreateListReportService CreateListReportServiceInst
        {
            get
            {
                // Each get returns a new instance; nothing is cached between calls.
                return new CreateListReportService();
            }
        }

        public QueryStringVariableService QueryStringVariableServiceInst
        {
            get
            {
                return new QueryStringVariableService();
            }
        }
    }
}
