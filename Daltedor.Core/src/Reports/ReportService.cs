/*
 * Answers sales-report queries by pulling invoice records from the store for a time window and an
 * optional uid, then folding them with LINQ into totals and grouped breakdowns. Every report
 * passes records through IsFinancial, so only normal and advance invoices feed money figures.
 * Per-invoice amounts go through Signed, so a refund's positive stored values count as negative.
 * Record and Exists write to and look up in the same store the reports read, so an invoice saved
 * with Record shows up in later queries over its window. Each call queries the store afresh, and
 * nothing is kept between reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daltedor.Core.Fiscalization;

namespace Daltedor.Core.Reports;

public sealed class ReportService : IReportService
{
    private readonly IInvoiceRecordStore _store;

    public ReportService(IInvoiceRecordStore store)
    {
        _store = store;
    }

    public void Record(ReportInvoice invoice) => _store.Save(invoice);

    /// <summary>
    /// A null or empty number returns false without querying the store; otherwise the invoice
    /// exists when the store returns a record for that number.
    /// </summary>
    public bool Exists(string invoiceNumber) =>
        !string.IsNullOrEmpty(invoiceNumber) && _store.GetByNumber(invoiceNumber) != null;

    /// <summary>
    /// Compact summary over the window. Refunds are totalled separately
    /// and subtract from the tax and payment figures.
    /// </summary>
    public DailyReportResponse GetDailyReport(DateTime fromUtc, DateTime toUtc, string uid = null)
    {
        IReadOnlyList<ReportInvoice> all = _store.Query(fromUtc, toUtc, uid);
        // TotalInvoices below uses the unfiltered list, so it counts every invoice type, while all
        // money figures use only this financial subset.
        List<ReportInvoice> invoices = all.Where(IsFinancial).ToList();

        return new DailyReportResponse
        {
            Uid = uid,
            TotalInvoices = all.Count,
            TotalSales = invoices.Where(i => i.Transaction == DaltedorTransactionType.Sale)
                                 .Sum(i => i.Amount),
            TotalRefunds = invoices.Where(i => i.Transaction == DaltedorTransactionType.Refund)
                                   .Sum(i => i.Amount),

            Taxes = invoices.SelectMany(i => i.TaxItems.Select(
                                t => (t.Label, Total: Signed(i, t.Total))))
                            .GroupBy(x => x.Label)
                            .Select(g => new DailyReportTax(g.Key, g.Sum(x => x.Total)))
                            .ToList(),

            Payments = invoices.SelectMany(i => i.Payments.Select(
                                p => (p.Type, Total: Signed(i, p.Total))))
                               .GroupBy(x => x.Type)
                               .Select(g => new DailyReportPayment(
                                   g.Key.ToString(), g.Sum(x => x.Total)))
                               .ToList(),
        };
    }

    /// <summary>
    /// Per-payment-type totals: the "how was the money taken" view.
    /// </summary>
    public PaymentTypesReportResponse GetPaymentTypes(
        DateTime fromUtc, DateTime toUtc, string uid = null)
    {
        IEnumerable<ReportInvoice> invoices =
            _store.Query(fromUtc, toUtc, uid).Where(IsFinancial);

        // This uses the same financial filter and signing as the daily report's payment list, but
        // the group key goes into Name as-is rather than as a string, and rows keep the order in
        // which groups are first met.
        var rows = invoices
            .SelectMany(i => i.Payments.Select(p =>
                (p.Type, Total: Signed(i, p.Total))))
            .GroupBy(x => x.Type)
            .Select(g => new PaymentTypeDto { Name = g.Key, Total = g.Sum(x => x.Total) })
            .ToList();

        return new PaymentTypesReportResponse { PaymentTypes = rows };
    }

    /// <summary>
    /// Per-tax-label totals over the window.
    /// </summary>
    public TaxAmountsReportResponse GetTaxAmounts(
        DateTime fromUtc, DateTime toUtc, string uid = null)
    {
        IEnumerable<ReportInvoice> invoices =
            _store.Query(fromUtc, toUtc, uid).Where(IsFinancial);

        // Grouping is by label only, so one label at different rates or categories merges into a
        // single row; the detailed report keeps those apart.
        var rows = invoices
            .SelectMany(i => i.TaxItems.Select(t =>
                (t.Label, Total: Signed(i, t.Total))))
            .GroupBy(x => x.Label)
            .Select(g => new TaxAmountDto { Label = g.Key, Total = g.Sum(x => x.Total) })
            .ToList();

        return new TaxAmountsReportResponse { TaxAmounts = rows };
    }

    /// <summary>
    /// Per-item sold quantity and revenue over the window.
    /// </summary>
    public ListOfItemsResponse GetListOfItems(
        DateTime fromUtc, DateTime toUtc, string uid = null)
    {
        IEnumerable<ReportInvoice> invoices =
            _store.Query(fromUtc, toUtc, uid).Where(IsFinancial);

        // Items match on name and Gtin together, so one name with two Gtins yields two rows.
        // Quantity and total are both signed: 3 units for 30 sold and 1 unit for 10 refunded give
        // quantity 2 and total 20.
        var rows = invoices
            .SelectMany(i => i.Items.Select(item =>
                (item.Name, item.Gtin, item.UnitPrice,
                 Quantity: Signed(i, item.Quantity), Total: Signed(i, item.Total))))
            .GroupBy(x => new { x.Name, x.Gtin })
            .Select(g => new ItemDto
            {
                Name = g.Key.Name,
                Gtin = g.Key.Gtin,
                UnitPrice = g.Last().UnitPrice,
                Quantity = g.Sum(x => x.Quantity),
                Total = g.Sum(x => x.Total),
            })
            .ToList();

        return new ListOfItemsResponse { Items = rows };
    }

    /// <summary>
    /// Detailed summary for one window: turnover, tax, and breakdowns by
    /// invoice type, transaction, tax, payment and item. Per-invoice
    /// totals inside the breakdowns flip sign for a refund, because that
    /// total is stored as a positive amount but is money going out.
    /// </summary>
    public DetailedReportResponse GetDetailedReport(
        DateTime fromUtc, DateTime toUtc, string uid = null)
    {
        // Sorting by DateAndTime first makes FirstInvoiceNumber and LastInvoiceNumber the earliest
        // and latest invoices in the window, counting every invoice type.
        var all = _store.Query(fromUtc, toUtc, uid).OrderBy(i => i.DateAndTime).ToList();
        List<ReportInvoice> invoices = all.Where(IsFinancial).ToList();

        decimal grossSales = invoices.Where(i => i.Transaction == DaltedorTransactionType.Sale)
                                     .Sum(i => i.Amount);
        decimal refunds = invoices.Where(i => i.Transaction == DaltedorTransactionType.Refund)
                                  .Sum(i => i.Amount);
        // For example, sales of 100 and refunds of 20 give a net turnover of 80; if the sale
        // carried 10 tax and the refund 2, totalTax is 10 - 2 = 8 and NetOfTax is 80 - 8 = 72.
        decimal netTurnover = grossSales - refunds;

        decimal totalTax = invoices.Sum(i => i.TaxItems.Sum(t => Signed(i, t.Total)));

        // ByInvoiceType groups every invoice, not only financial ones, and signs its totals, while
        // ByTransaction keeps raw positive amounts. Tax lines split by label, category and rate
        // and count each invoice once per line. Items are ordered by largest signed total first.
        return new DetailedReportResponse
        {
            Uid = uid,
            FromUtc = fromUtc,
            ToUtc = toUtc,
            GeneratedAtUtc = DateTime.UtcNow,

            TotalInvoices = all.Count,
            GrossSales = grossSales,
            Refunds = refunds,
            NetTurnover = netTurnover,
            TotalTax = totalTax,
            NetOfTax = netTurnover - totalTax,

            FirstInvoiceNumber = all.FirstOrDefault()?.InvoiceNumber,
            LastInvoiceNumber = all.LastOrDefault()?.InvoiceNumber,

            ByInvoiceType = all.GroupBy(i => i.Type)
                .Select(g => new CountTotalLine(
                    g.Key.ToString(), g.Count(), g.Sum(i => Signed(i, i.Amount))))
                .OrderBy(x => x.Name).ToList(),

            ByTransaction = invoices.GroupBy(i => i.Transaction)
                .Select(g => new CountTotalLine(
                    g.Key.ToString(), g.Count(), g.Sum(i => i.Amount)))
                .OrderBy(x => x.Name).ToList(),

            Taxes = invoices
                .SelectMany(i => i.TaxItems.Select(t => (
                    t.Label, t.CategoryName, t.CategoryType, t.Rate,
                    Total: Signed(i, t.Total), i.InvoiceNumber)))
                .GroupBy(x => new { x.Label, x.CategoryName, x.CategoryType, x.Rate })
                .Select(g => new DetailedTaxLine(
                    g.Key.Label.ToString(),
                    g.Key.CategoryName, g.Key.CategoryType, g.Key.Rate,
                    g.Sum(x => x.Total),
                    g.Select(x => x.InvoiceNumber).Distinct().Count()))
                .OrderBy(t => t.Label).ToList(),

            Payments = invoices
                .SelectMany(i => i.Payments.Select(p => (
                    Type: p.Type.ToString(), Total: Signed(i, p.Total))))
                .GroupBy(x => x.Type)
                .Select(g => new CountTotalLine(
                    g.Key, g.Count(), g.Sum(x => x.Total)))
                .OrderBy(x => x.Name).ToList(),

            Items = invoices
                .SelectMany(i => i.Items.Select(item => (
                    item.Name, item.Gtin,
                    Quantity: Signed(i, item.Quantity), Total: Signed(i, item.Total))))
                .GroupBy(x => new { x.Name, x.Gtin })
                .Select(g => new ItemSalesLine(
                    g.Key.Name, g.Key.Gtin,
                    g.Sum(x => x.Quantity), g.Sum(x => x.Total)))
                .OrderByDescending(x => x.Total).ToList(),
        };
    }

    /// <summary>
    /// Refund amounts are stored as positive values; this turns them into
    /// money going out.
    /// </summary>
    private static decimal Signed(ReportInvoice invoice, decimal value) =>
        invoice.Transaction == DaltedorTransactionType.Refund ? -value : value;

    /// <summary>
    /// Only normal and advance invoices count toward the money-flow figures.
    /// </summary>
    private static bool IsFinancial(ReportInvoice invoice) => invoice.Type switch
    {
        DaltedorInvoiceType.Normal or DaltedorInvoiceType.Advance => true,
        _ => false,
    };
}
