/*
 * Turns sales line items into a SignInvoiceRequest without touching the card. TaxCalculator
 * supplies the tax items and the invoice total. The tax items are merged into one entry per
 * category for the signed stream, and both the request and the unmerged items are returned. The
 * caller supplies the DALTEDOR date, TIN and buyer ID.
 */
using Daltedor.Configuration;

namespace Daltedor.Core.Fiscalization;

/// <summary>The outcome of planning an invoice: the signing request plus the computed tax items.</summary>
/// <param name="Request">The ready-to-sign <see cref="SignInvoiceRequest"/> (date filled).</param>
/// <param name="TaxItems">The computed tax items of the line items.</param>
public sealed record InvoiceGenerationResult(
    SignInvoiceRequest Request,
    IReadOnlyList<ComputedTaxItem> TaxItems);

/// <summary>
/// Plans an invoice for signing — totals it and groups its line items by tax category.
/// </summary>
/// <remarks>
/// Deliberately free of the SE and persistence, so it is unit-testable and reusable from
/// any entry point. The DALTEDOR date is passed in explicitly.
/// </remarks>
public static class InvoiceGenerator
{
    /// <summary>
    /// Builds the <see cref="SignInvoiceRequest"/> for a list of line items under a given
    /// tax-rate group.
    /// </summary>
    /// <param name="items">The invoice line items (one per sales line).</param>
    /// <param name="taxRateGroup">The tax-rate group to apply (must include every used category).</param>
    /// <param name="daltedorDateTimeUtc">The DALTEDOR date that will be signed (UTC).</param>
    /// <param name="tin">Vatpayer TIN; empty for a consumer invoice.</param>
    /// <param name="buyerId">Buyer ID (the customer's ID number or TIN); empty if no buyer.</param>
    /// <param name="invoiceType">Invoice demand type.</param>
    /// <param name="transactionType">Transaction demand type.</param>
    public static InvoiceGenerationResult BuildSignRequest(
        IReadOnlyList<InvoiceLineItem> items,
        DaltedorTaxRateGroup taxRateGroup,
        DateTime daltedorDateTimeUtc,
        string tin,
        string buyerId,
        DaltedorInvoiceType invoiceType,
        DaltedorTransactionType transactionType)
    {
        ArgumentNullException.ThrowIfNull(items);
        ArgumentNullException.ThrowIfNull(taxRateGroup);

        // The unmerged tax items go into the result, and only the merged list goes into the signed
        // request.
        var taxItems = TaxCalculator.ComputeTaxItems(items, taxRateGroup);
        var total = TaxCalculator.ComputeTotalAmount(items);

        // The TCR signs exactly one tax item per category, so collapse the per-line groups
        // into one tax item per category (its total amount), in order of first appearance.
        var signingTaxItems = taxItems
            .GroupBy(t => t.CategoryOrderId)
            .Select(g => new InvoiceTaxItem(g.Key, g.Sum(t => t.Amount)))
            .ToList();

        // Example: tax items in categories 2, 1, 2 with amounts 5, 3 and 4 become (2, 9) then (1,
        // 3), because GroupBy keeps the order of first appearance.
        var request = new SignInvoiceRequest
        {
            DaltedorDateTimeUtc = daltedorDateTimeUtc,
            Tin = tin,
            BuyerId = buyerId,
            InvoiceType = invoiceType,
            TransactionType = transactionType,
            TotalAmount = total,
            TaxItems = signingTaxItems,
        };
        // TIN, buyer ID and amounts are not validated here. SignInvoiceDataBuilder rejects bad
        // values only when the request is serialised.
        return new InvoiceGenerationResult(request, taxItems);
    }
}
