/*
 * Produces a report file for a list: ListReportDataService collects the list data, and
 * ReportService renders it against a template file. The bytes can then be streamed to an HTTP
 * response under the template's file name. Each service property returns a new instance on every
 * access.
 */
namespace DALTEDOR.SharePoint.Interoperation.Service
{
    using System.Web;

    using Microsoft.SharePoint;

    public class ListReportService
    {
        public virtual void CreateReportAndWriteToResponce(HttpContext context, SPWeb web, SPList list, SPFile templateFile)
        {
            byte[] report = CreateReport(web, list, templateFile);
            HttpResponseServiceInst.WriteFile(context, report, templateFile.Name);
        }

        public virtual byte[] CreateReport(SPWeb web, SPList list, SPFile templateFile)
        {
            var data = ListReportDataServiceInst.GetData(web, list);
            return ReportServiceInst.CreateReport(web, templateFile, data);
        }

        public HttpResponseService HttpResponseServiceInst
        {
            get { return new HttpResponseService(); }
        }

        public ReportService ReportServiceInst
        {
            get { return new ReportService(); }
        }

        public ListReportDataService ListReportDataServiceInst
        {
            get { return new ListReportDataService(); }
        }
    }
}
