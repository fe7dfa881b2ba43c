/*
 * Holds one day's sales summary; net sales and total tax are computed from the stored values on
 * each read rather than stored.
 */
namespace Daltedor.Core.Reports;

public sealed class DailyReportResponse
{
    /// <summary>
    /// DALTEDOR device UID.
    /// </summary>
    public string? Uid { get; set; }

    /// <summary>
    /// Number of invoices included in this report.
    /// </summary>
    public int TotalInvoices { get; set; }

    /// <summary>
    /// Gross sales (positive-sign receipts).
    /// </summary>
    public decimal TotalSales { get; set; }

    /// <summary>
    /// Sum of refunds (negative-sign receipts).
    /// </summary>
    public decimal TotalRefunds { get; set; }

    /// <summary>
    /// Net sales = TotalSales - TotalRefunds.
    /// </summary>
    public decimal NettoSales => TotalSales - TotalRefunds;

    public List<DailyReportTax> Taxes { get; set; } = new();

    /// <summary>
    /// Recomputed on every read; Math.Round uses banker's rounding by default, so a tax sum of
    /// 1.005 becomes 1.00 and 1.015 becomes 1.02.
    /// </summary>
    public decimal TotalTax => Math.Round(Taxes.Sum(t => t.Amount), 2);

    public List<DailyReportPayment> Payments { get; set; } = new();
}

public sealed record DailyReportTax(char Label, decimal Amount);

public sealed record DailyReportPayment(string Type, decimal Amount);
