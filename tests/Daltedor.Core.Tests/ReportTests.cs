/*
 * Signs invoices through the core test base and reads them back through the report service. It
 * checks daily and detailed totals and that the detailed report exports to an xlsx workbook.
 */
using ClosedXML.Excel;
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Reports;

namespace Daltedor.Core.Tests;

public sealed class ReportTests : CoreTest
{
    [Fact]
    public void Daily_and_detailed_reports_count_two_sales_less_a_refund()
    {
        var from = DateTime.UtcNow.AddMinutes(-5);
        var first = Sign(Invoice(100m)).Receipt.InvoiceNumber;
        Sign(Invoice(50m));
        // The refund of 30 names the first invoice as its reference, so the totals come to 150 in
        // sales less 30 in refunds, 120 net.
        Sign(Invoice(30m, DaltedorTransactionType.Refund, first));
        var to = DateTime.UtcNow.AddMinutes(5);
        var reports = Get<IReportService>();

        var daily = reports.GetDailyReport(from, to, Cert.Uid);
        Assert.Equal((3, 150m, 30m, 120m), (daily.TotalInvoices, daily.TotalSales, daily.TotalRefunds, daily.NettoSales));
        // 15 % included: 13.0435 + 6.5217 - 3.9130.
        Assert.Equal(15.6522m, Assert.Single(daily.Taxes).Amount);

        var detailed = reports.GetDetailedReport(from, to, Cert.Uid);
        Assert.Equal((150m, 30m, 120m, 15.6522m), (detailed.GrossSales, detailed.Refunds, detailed.NetTurnover, detailed.TotalTax));
        var bread = Assert.Single(detailed.Items);
        Assert.Equal((2m, 120m), (bread.Quantity, bread.Total));
    }

    [Fact]
    public void The_detailed_report_exports_to_a_workbook_with_its_sheets()
    {
        Sign(Invoice(40m));
        var report = Get<IReportService>().GetDetailedReport(DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow.AddMinutes(5), Cert.Uid);

        // ToXlsx returns bytes, which are reopened with ClosedXML to check the sheet count and
        // that Summary comes first.
        using var workbook = new XLWorkbook(new MemoryStream(ReportExcelExporter.ToXlsx(report, "Test Shop", Cert.Tin)));

        Assert.Equal(6, workbook.Worksheets.Count);
        Assert.Equal("Summary", workbook.Worksheets.First().Name);
    }
}
