/*
 * Serves an Excel order form for the orders whose ids arrive in the orderId query parameter.
 * Page_Load parses the ids, GenerateBlank fills the Order.xls template through
 * StationeryReportGenerator and then marks those orders Done, and ResponceWrite streams the bytes
 * as an attachment. Any failure other than the thread abort raised by Response.End is logged and
 * sent to the SharePoint error page.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebControls;
using DALTEDOR.Logging;
using DALTEDOR.OrderStationery.BL;
using System;
using System.Linq;

namespace DALTEDOR.OrderStationery.Layouts
{
    public partial class StationeryReport : LayoutsPageBase
    {
        /// <summary>
        /// This is the library's display title, because TryGetList looks lists up by title rather
        /// than by URL.
        /// </summary>
        private const String templateLibraryName = "Библиотека шаблонов канцтоваров";
        private const String blankTemplateFileName = "Order.xls";

        protected void Page_Load(object sender, EventArgs e)
        {
            String loggerName = "DALTEDOR.OrderStationery.Layouts.StationeryReport";
            Logger log = new Logger(loggerName);
            try
            {
                // Expected as comma-separated ids, e.g. orderId=3,5. An absent or empty value
                // makes the page do nothing.
                String orderIdsQueryString = Page.Request.QueryString["orderId"];
                if(!String.IsNullOrEmpty(orderIdsQueryString))
                {
                    var ordersIds = GetOrdersIdsFromString(orderIdsQueryString);

                    foreach(var id in ordersIds)
                    {
                        log.InfoFormat("orderId = {0}", loggerName, id);
                    }

                    GenerateBlank(ordersIds);
                }
            }
            catch(System.Threading.ThreadAbortException)
            {
                // Response.End inside ResponceWrite ends the request by raising
                // ThreadAbortException. Rethrowing it keeps a successful download from being
                // logged and turned into an error page.
                throw;
            }
            catch(Exception exception)
            {
                log.Error(exception.Message, exception, "StationeryReport");
                SPUtility.TransferToErrorPage(exception.Message);
            }
        }

        public void GenerateBlank(int[] ordersIds)
        {
            var generator = new StationeryReportGenerator();
            var library = SPContext.Current.Web.Lists.TryGetList(templateLibraryName) as SPDocumentLibrary;

            var file = SPContext.Current.Web.GetFile(SPUtility.ConcatUrls(library.RootFolder.Url, blankTemplateFileName));
            byte[] fileContent = generator.GetOrderFile(file, ordersIds, SPContext.Current.Web);

            // Statuses change only after the file bytes are built, so a failure while generating
            // the file leaves the orders as they were.
            StationeryElementsEditor.SetOrdersStatus(SPContext.Current.Web, ordersIds, SharePointDataModel.StationeryStatusType.Done);

            ResponceWrite(fileContent, "Бланк заказа.xls");
        }

        private int[] GetOrdersIdsFromString(String ordersString)
        {
            String[] ids = ordersString.Split(',');
            // Empty pieces from a trailing or doubled comma are dropped, so "3,5," gives [3,5]. A
            // non-numeric piece makes Int32.Parse throw, and Page_Load turns that into the error
            // page.
            return ids.Where(i => !String.IsNullOrEmpty(i)).Select(i => Int32.Parse(i)).ToArray();
        }

        private void ResponceWrite(byte[] buffer, string name)
        {
            var response = Response;

            response.Clear();
            response.ClearHeaders();
            response.ClearContent();

            //-- fix for Chrome "printf(), no_exit or header failure, saw junk characters"
            //-- fix for IE7 /IE8( если за ними стоит прокси-сервер )
            response.ContentType = "application/octet-stream";
            string niceName = name;
            if (Request.Browser.Browser.ToUpper().IndexOf("IE") != -1)
            {
                // UrlEncode writes spaces as "+", so they are replaced with %20 to keep them as
                // spaces in the name IE shows.
                niceName = Server.UrlEncode(name);
                if (niceName != null)
                    niceName = niceName.Replace("+", "%20");
            }

            response.AddHeader("Content-Disposition", "attachment; filename=\"" + niceName + "\";");
            response.AddHeader("Content-Length", buffer.Length.ToString());
            response.BinaryWrite(buffer);
            response.End();
        }
    }
}
