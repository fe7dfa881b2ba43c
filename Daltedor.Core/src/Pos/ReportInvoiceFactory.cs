/*
 * Maps a signed invoice to the ReportInvoice record that PosInvoiceService stores. Amount, time
 * and invoice number come from the sign result; line, buyer and payment details come from the
 * request.
 */
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Reports;

namespace Daltedor.Core.Pos;

/// <summary>
/// Builds the local report record of a signed invoice.
/// </summary>
public static class ReportInvoiceFactory
{
    /// <summary>
    /// PosInvoiceService passes no source, so its records carry "API".
    /// </summary>
    public static ReportInvoice Create(PosInvoiceRequest request, SignInvoiceResult signResult,
        IReadOnlyList<ComputedTaxItem> taxItems, string uid, string source = "API")
    {
        ArgumentNullException.ThrowIfNull(request);
        ArgumentNullException.ThrowIfNull(signResult);

        // The invoice number uses the same counter formula ReconcilePending uses to detect an
        // existing record. Missing values fall back: the invoice and transaction types to default,
        // UnitPrice and Quantity to 0, and a null Payment list to no payments. Item labels are
        // stored as typed, so ['a','b'] becomes "ab", while tax computation used the upper-cased
        // form.
        return new ReportInvoice
        {
            Uid = uid,
            Source = source,
            DateAndTime = signResult.DaltedorDateTime,
            Amount = signResult.Amount,
            Type = request.InvoiceType ?? default,
            Transaction = request.TransactionType ?? default,
            InvoiceNumber = InvoiceCounters.InvoiceNumber(uid, uid, signResult.TotalCounter),
            ReferenceDocumentNumber = request.ReferentDocumentNumber,
            BuyerId = request.BuyerId,
            BuyerCostCenterId = request.BuyerCostCenterId,
            Items = request.Items.Select(i => new ReportItem
            {
                Name = i.Name,
                Gtin = i.Gtin,
                UnitPrice = i.UnitPrice ?? 0m,
                Quantity = i.Quantity ?? 0m,
                Total = i.EffectiveTotal,
                Labels = i.Labels == null ? string.Empty : new string(i.Labels.ToArray()),
            }).ToList(),
            TaxItems = taxItems.Select(t => new ReportTaxItem
            {
                Label = t.Label,
                Total = t.Amount,
                CategoryName = t.CategoryName,
                CategoryType = t.CategoryType,
                Rate = t.Rate,
                CategoryOrderId = t.CategoryOrderId,
            }).ToList(),
            Payments = (request.Payment ?? new List<PosPayment>()).Select(p => new ReportPayment
            {
                Type = p.PaymentType,
                Total = p.Amount,
            }).ToList(),
        };
    }
}
