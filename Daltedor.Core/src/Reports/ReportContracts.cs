/*
 * The payment types (their numbers go into the audit JSON) and the report and invoice-record
 * contracts.
 */
namespace Daltedor.Core.Reports;

/// <summary>
/// ReportService names payments in its daily and detailed reports through ToString on this type, so
/// renaming a member changes those names.
/// </summary>
public enum DaltedorPaymentType : byte
{
    Other = 0,
    Cash = 1,
    Card = 2,
    Check = 3,
    WireTransfer = 4,
    Voucher = 5,
    MobileMoney = 6,
}

public interface IReportService
{
    void Record(ReportInvoice invoice);
    bool Exists(string invoiceNumber);
    DailyReportResponse GetDailyReport(DateTime fromUtc, DateTime toUtc, string uid = null);
    PaymentTypesReportResponse GetPaymentTypes(DateTime fromUtc, DateTime toUtc, string uid = null);
    TaxAmountsReportResponse GetTaxAmounts(DateTime fromUtc, DateTime toUtc, string uid = null);
    ListOfItemsResponse GetListOfItems(DateTime fromUtc, DateTime toUtc, string uid = null);
    DetailedReportResponse GetDetailedReport(DateTime fromUtc, DateTime toUtc, string uid = null);
}

public interface IInvoiceRecordStore
{
    void Save(ReportInvoice invoice);
    /// <summary>
    /// ReportService sorts Query's results itself by DateAndTime for the detailed report, so it
    /// relies on no order from here.
    /// </summary>
    IReadOnlyList<ReportInvoice> Query(DateTime fromUtc, DateTime toUtc, string? uid = null);
    /// <summary>
    /// ReportService takes a null result to mean no invoice with that number.
    /// </summary>
    ReportInvoice? GetByNumber(string invoiceNumber);
    string GetLastInvoiceNumber(string? uid = null);
    int Count();
}
