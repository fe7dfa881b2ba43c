/*
 * Fills a template file from a document library with DataTable data and returns the finished
 * report as bytes. A template is found by a substring of its file name, or can be passed in as an
 * SPFile. The template stream is given to ReportGenerator along with a ReportDate parameter, and
 * the output is collected in memory.
 */
namespace DALTEDOR.SharePoint.Interoperation.Service
{
    using System;
    using System.Data;
    using System.IO;
    using System.Linq;

    using Microsoft.SharePoint;

    using ReportGenerating;

    using DALTEDOR.Core;

    public class ReportService
    {
        public virtual byte[] CreateReport(SPWeb web, string relativeTemplateLibraryUrl, string templateFileName, DataTable[] data)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(relativeTemplateLibraryUrl, "relativeLibraryUrl");
            CheckHelper.CheckNull(templateFileName, "templateFileName");
            SPList templateLibrary = ListServiceInst.GetByRelativeUrl(web, relativeTemplateLibraryUrl);
            // The first item whose file name contains the given text is chosen; for example, "Act"
            // matches both "Act.docx" and "ActOld.docx", whichever comes first in the library.
            SPListItem templateItem = (from SPListItem i in templateLibrary.Items where i.File.Name.Contains(templateFileName) select i).FirstOrDefault();
            // When no file matches, null is passed on, and the other overload's templateFile check
            // receives it.
            SPFile templateFile = templateItem != null ? templateItem.File : null;
            return CreateReport(web, templateFile, data);
        }

        public virtual byte[] CreateReport(SPWeb web, SPFile templateFile, DataTable[] data)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(templateFile, "templateFile");

            using (Stream templateFileStream = templateFile.OpenBinaryStream())
            {
                using (MemoryStream reportFileStream = new MemoryStream())
                {
                    var generator = new ReportGenerator();
                    // The date is today's local date, formatted as day.month.year, for example
                    // 05.03.2021.
                    generator.ReportParameters.Add(new ReportParameter { Name = "ReportDate", Value = DateTime.Now.ToString("dd.MM.yyyy") });
                    generator.GenerateReport(templateFileStream, reportFileStream, data, false);
                    // The bytes are copied out before the using blocks dispose both streams.
                    byte[] report = reportFileStream.ToArray();
                    return report;
                }
            }
        }

        public ListService ListServiceInst
        {
            // A new ListService is created on each access; its IsLibrary is left at the default,
            // so the template URL is used as it is given.
            get { return new ListService(); }
        }
    }
}
