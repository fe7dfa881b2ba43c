/*
 * Carries a period report as plain settable values; unlike the daily report nothing here is
 * derived, so the relations in the comments below hold only if the producer fills them in.
 * ReportExcelExporter writes these values into its sheets.
 */
namespace Daltedor.Core.Reports;

/// <summary>
/// Standalone decrypted fiscal report (period totals,
/// tax breakdown, payments, item sales).
/// </summary>
public sealed class DetailedReportResponse
{
    public string? Uid { get; set; }

    public DateTime FromUtc { get; set; }

    public DateTime ToUtc { get; set; }

    public DateTime GeneratedAtUtc { get; set; }

    public int TotalInvoices { get; set; }

    /// <summary>Sum of positive invoice amounts (gross sales).</summary>
    public decimal GrossSales { get; set; }

    /// <summary>Sum of refund (negative) amounts, stored as negative.</summary>
    public decimal Refunds { get; set; }

    /// <summary>GrossSales + Refunds (refunds are already negative).</summary>
    public decimal NetTurnover { get; set; }

    /// <summary>Sum of tax amounts over all tax lines.</summary>
    public decimal TotalTax { get; set; }

    /// <summary>NetTurnover - TotalTax.</summary>
    public decimal NetOfTax { get; set; }

    public string? FirstInvoiceNumber { get; set; }

    public string? LastInvoiceNumber { get; set; }

    public List<CountTotalLine> ByInvoiceType { get; set; } = new();

    public List<CountTotalLine> ByTransaction { get; set; } = new();

    public List<DetailedTaxLine> Taxes { get; set; } = new();

    public List<CountTotalLine> Payments { get; set; } = new();

    public List<ItemSalesLine> Items { get; set; } = new();
}

/// <summary>
/// One shape serves the invoice type, transaction and payment sections, each exported to its own
/// sheet with the same three columns.
/// </summary>
public sealed record CountTotalLine(string Name, int Count, decimal Total);

/// <summary>
/// CategoryType is not written to the spreadsheet; only label, category, rate, tax amount and
/// invoice count are.
/// </summary>
public sealed record DetailedTaxLine(string Label, string Category, int CategoryType, decimal Rate,
    decimal TaxAmount, int InvoiceCount);
