/*
 * Generates a report from a template file stored in a SharePoint library and sends it to the
 * browser as a download. CreateReport works either from a web URL or from a given SPWeb. Open
 * finds the template, fills it with the tables from GetData through ReportGenerator and returns
 * the bytes. ResponceWrite then writes them to the current HTTP response as an attachment named
 * after the template. GetData is virtual and receives reportType unchanged, so derived services
 * can supply the data for each report type.
 */
using System.Web;
using System;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebPartPages;
using Microsoft.SharePoint.Administration;
using System.Web.UI.WebControls.WebParts;
using System.Linq;
using DALTEDOR.AB.Common.Util;
using System.IO;
using System.Security.Permissions;
using ReportGenerating;
using System.Data;

namespace DALTEDOR.AB.Common.SP10.Service
{
    public class BaseReportService
    {
        public virtual void CreateReport(LayoutsPageBase page, string webUrl, string relativeLibraryUrl, string templateFileName, Int32 reportType)
        {
            CheckHelper.CheckNull(page, "page");
            CheckHelper.CheckNull(webUrl, "webUrl");
            CheckHelper.CheckNull(relativeLibraryUrl, "relativeLibraryUrl");
            CheckHelper.CheckNull(templateFileName, "templateFileName");
            CheckHelper.CheckNull(reportType, "reportType");
            byte[] buffer = Open(webUrl, relativeLibraryUrl, reportType, templateFileName);
            ResponceWrite(page, buffer, templateFileName);
        }
        public virtual void CreateReport(LayoutsPageBase page, SPWeb web, string relativeLibraryUrl, string templateFileName, Int32 reportType)
        {
            CheckHelper.CheckNull(page, "page");
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(relativeLibraryUrl, "relativeLibraryUrl");
            CheckHelper.CheckNull(templateFileName, "templateFileName");
            CheckHelper.CheckNull(reportType, "reportType");
            byte[] buffer = Open( web, relativeLibraryUrl, reportType, templateFileName);
            ResponceWrite(page, buffer, templateFileName);
        }
        protected virtual byte[] Open(String webUrl, string relativeLibraryUrl, Int32 reportType, string templateFileName)
        {
            // Site and web are disposed once the bytes are produced; the returned array does not
            // depend on them.
            using (SPSite site = new SPSite(webUrl))
            using (SPWeb web = site.OpenWeb())
            {
                return Open(web, relativeLibraryUrl, reportType, templateFileName);
            }
        }
        protected virtual byte[] Open(Guid siteId, Guid webId, string relativeLibraryUrl, Int32 reportType, string templateFileName)
        {
            // Opens site and web from their IDs and disposes both, like the URL overload.
            using (SPSite site = new SPSite(siteId))
            using (SPWeb web = site.OpenWeb(webId))
            {
                return Open(web, relativeLibraryUrl, reportType, templateFileName);
            }
        }
        protected virtual byte[] Open(SPWeb web, string relativeLibraryUrl, Int32 reportType, string templateFileName)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(relativeLibraryUrl, "relativeLibraryUrl");
            CheckHelper.CheckNull(reportType, "reportType");
            CheckHelper.CheckNull(templateFileName, "templateFileName");

            SPList list = ListService.GetByRelativeUrl(web, relativeLibraryUrl);
            // The file name is matched by substring and the first item in list order wins, so
            // "Report.docx" also matches "OldReport.docx".
            SPFile file = list.Items.Cast<SPListItem>().FirstOrDefault(i => i.File.Name.Contains(templateFileName)).File;

            using (Stream reportStream = file.OpenBinaryStream())
            {
            MemoryStream resultStream = new MemoryStream();
            DataTable[] dataList = GetData(web, reportType);
            new ReportGenerator()
            {
                ReportParameters = { 
                        new ReportParameter(){ Name = "ReportDate", Value=DateTime.Now.ToString("dd.MM.yyyy")}
                    }
            }.GenerateReport(reportStream, resultStream, dataList);
            // ToArray copies the whole generated content regardless of the stream's position.
            byte[] buffer = resultStream.ToArray();
            return buffer;
            }
        }     
        protected virtual void ResponceWrite(LayoutsPageBase page,byte[] buffer, string name)
        {
            HttpResponse Response = HttpContext.Current.Response;

            // Clearing headers and content first keeps any page output already buffered out of the
            // downloaded file.
            Response.Clear();
            Response.ClearHeaders();
            Response.ClearContent();
            Response.ContentType = "application/octet-stream";
            HttpRequest request = HttpContext.Current.Request;

            String s = name;
            // Only browsers whose name contains "IE" get a URL-encoded file name. UrlEncode turns
            // spaces into "+", which are then replaced by "%20", so "My report.docx" becomes
            // "My%20report.docx".
            if (!(request.Browser.Browser.ToUpper().IndexOf("IE") == -1)) // IE workaround 
            {
                s = page.Server.UrlEncode(name);
                if (s != null)
                    s = s.Replace("+", "%20");
            }
            Response.AddHeader("Content-Disposition", "attachment; filename=\"" + s + "\";");
            // Content-Length is the byte count of the generated file.
            Response.AddHeader("Content-Length", buffer.Length.ToString());
            Response.BinaryWrite(buffer);
        }
        protected virtual DataTable[] GetData(SPWeb web, Int32 reportType)
        {
            // The base data is a single empty table.
            return new DataTable[] {
                new DataTable()
            };
        }

        /// <summary>
        /// Each access creates a new BaseListService instance.
        /// </summary>
        public BaseListService ListService { get { return new BaseListService(); } }
    }
}
