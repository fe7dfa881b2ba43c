/*
 * Lists payment-type totals; the grand total is summed afresh on each read.
 */

namespace Daltedor.Core.Reports;

public sealed class PaymentTypesReportResponse
{
    public List<PaymentTypeDto> PaymentTypes { get; set; } = new();

    public decimal Total => PaymentTypes.Sum(p => p.Total);
}
