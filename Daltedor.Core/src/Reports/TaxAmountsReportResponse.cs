/*
 * Lists tax-amount totals and sums them afresh on each read.
 */

namespace Daltedor.Core.Reports;

public sealed class TaxAmountsReportResponse
{
    public List<TaxAmountDto> TaxAmounts { get; set; } = new();

    public decimal Total => TaxAmounts.Sum(t => t.Total);
}
