/*
 * Projects a POS invoice request, the computed tax lines, the DALTEDOR receipt and the certificate data
 * into a JournalModel. Seller identity comes from the certificate, totals and counters from the
 * receipt, and items, payments and buyer data from the request. Missing optional request values
 * are replaced with defaults, so the generator receives non-null collections and concrete enum
 * values. The result only carries data; formatting happens in JournalGenerator.
 */
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Pos;
using System.Linq;
using System.Globalization;

namespace Daltedor.Core.Journal;

/// <summary>
/// Adapter that projects the POS request DTO + DALTEDOR outcome into the canonical <see cref="JournalModel"/>.
/// </summary>
public static class JournalModelFactory
{
    public static JournalModel Create(
        PosInvoiceRequest request,
        IReadOnlyList<ComputedTaxItem> taxItems,
        InvoiceReceipt receipt,
        TaxCoreCertificateInfo cert,
        string currency,
        CultureInfo culture,
        TimeZoneInfo timeZone)
    {
        ArgumentNullException.ThrowIfNull(request);
        ArgumentNullException.ThrowIfNull(receipt);
        ArgumentNullException.ThrowIfNull(cert);
        // taxItems, currency and culture are not checked here; a null taxItems fails when Select
        // runs below.
        ArgumentNullException.ThrowIfNull(timeZone);

        // A request without an invoice type is treated as Normal, which also makes it fiscal.
        var invoiceType = request.InvoiceType ?? DaltedorInvoiceType.Normal;
        // A missing transaction type becomes the enum's zero value.
        var transactionType = request.TransactionType.GetValueOrDefault();

        // Only Normal and Advance count as fiscal; Copy, ProForma and Training print the
        // non-fiscal banners. Without a POS time, the DALTEDOR time converted into the given zone is
        // used instead. A null quantity becomes 0 and a null payment list becomes an empty one.
        // ToList copies the projections, so the model does not keep the request's lazy queries.
        return new JournalModel
        {
            IsFiscalInvoice = invoiceType is DaltedorInvoiceType.Normal or DaltedorInvoiceType.Advance,
            Tin = cert.Tin,
            BusinessName = cert.Organization,
            LocationName = cert.OrganizationUnit,
            Address = cert.StreetAddress,
            District = cert.State,
            Cashier = request.Cashier,
            PosDateTime = request.DateAndTimeOfIssue ?? TimeZoneInfo.ConvertTimeFromUtc(receipt.DaltedorDateTime, timeZone),
            BuyerId = request.BuyerId,
            BuyerCostCenterId = request.BuyerCostCenterId,
            PosNumber = request.InvoiceNumber,
            ReferentDocumentNumber = request.ReferentDocumentNumber,
            ReferentDocumentDateTime = request.ReferentDocumentDT,
            InvoiceType = invoiceType,
            TransactionType = transactionType,
            Items = request.Items.Select(i => new JournalItem
            {
                Name = i.Name ?? string.Empty,
                Labels = i.NormalizedLabels,
                UnitPrice = i.UnitPrice,
                Quantity = i.Quantity ?? 0m,
                TotalAmount = i.EffectiveTotal
            }).ToList(),
            Payments = (request.Payment ?? new List<PosPayment>()).Select(p => new JournalPayment
            {
                PaymentType = p.PaymentType,
                Amount = p.Amount
            }).ToList(),
            TotalAmount = receipt.TotalAmount,
            TaxItems = taxItems.Select(t => new JournalTaxItem
            {
                Label = t.Label,
                CategoryName = t.CategoryName,
                Rate = t.Rate,
                CategoryType = t.CategoryType,
                Amount = t.Amount
            }).ToList(),
            DaltedorDateTimeUtc = receipt.DaltedorDateTime,
            InvoiceNumber = receipt.InvoiceNumber,
            InvoiceCounter = receipt.InvoiceCounter,
            Currency = currency,
            Culture = culture
        };
    }
}
