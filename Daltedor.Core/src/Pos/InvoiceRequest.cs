/*
 * Shapes the data of a POS invoice request: the request itself, its item and payment lines, and
 * the option keys it may carry. PosInvoiceService and ReportInvoiceFactory read these types. Items
 * feed tax computation through NormalizedLabels and EffectiveTotal, which are recomputed on every
 * read.
 */
using Daltedor.Core.Fiscalization;

namespace Daltedor.Core.Pos;

/// <summary>Option keys a POS invoice request may carry.</summary>
public static class InvoiceOptions
{
    public const string OmitQRCodeGen = "omitQRCodeGen";
    public const string OmitTextualRepresentation = "omitTextualRepresentation";

    /// <summary>
    /// The set compares ordinally, so it is case sensitive: "OmitQRCodeGen" with a capital O is not
    /// a member.
    /// </summary>
    public static readonly IReadOnlySet<string> Allowed = new HashSet<string>(StringComparer.Ordinal)
    {
        OmitQRCodeGen,
        OmitTextualRepresentation,
    };
}

/// <summary>
/// One invoice line as supplied by the POS.
/// </summary>
public sealed class PosItem
{
    public string? Gtin { get; set; }
    public string? Name { get; set; }
    public decimal? Quantity { get; set; }
    public decimal? UnitPrice { get; set; }
    /// <summary>
    /// EffectiveTotal prefers an explicit TotalAmount even when the line multiplies to something
    /// else. For example, TotalAmount 5 with UnitPrice 2 and Quantity 3 gives 5, not 6. With all
    /// three null the result is 0.
    /// </summary>
    public decimal? TotalAmount { get; set; }

    /// <summary>
    /// Per-item extension key/values.
    /// </summary>
    public Dictionary<string, string>? AdditionalFields { get; set; }

    /// <summary>
    /// Labels may hold lower case. NormalizedLabels builds a new upper-cased list on each read, so
    /// ['a','B'] becomes ['A','B'].
    /// </summary>
    public List<char> Labels { get; set; } = [];

    // The upper-case form is the canonical label value used downstream.
    public IReadOnlyList<char> NormalizedLabels => Labels.Select(char.ToUpperInvariant).ToList();

    // EffectiveTotal prefers the explicit totalAmount, else unitPrice * quantity
    public decimal EffectiveTotal => TotalAmount ?? (UnitPrice ?? 0m) * (Quantity ?? 0m);
}

/// <summary>Operator-supplied payment lines (one per method, e.g. cash vs. electronic).</summary>
public sealed class PosPayment
{
    public Daltedor.Core.Reports.DaltedorPaymentType PaymentType { get; set; }
    public decimal Amount { get; set; }

    /// <summary>Per-payment-line extension key/values.</summary>
    public Dictionary<string, string>? AdditionalFields { get; set; }
}

/// <summary>
/// Integration-level invoice request. Field presence and ranges are checked by InvoiceValidator.
/// </summary>
public sealed class PosInvoiceRequest
{
    public string? Cashier { get; set; }
    public DateTime? DateAndTimeOfIssue { get; set; }
    public string? BuyerId { get; set; }
    public string? BuyerCostCenterId { get; set; }
    public DaltedorInvoiceType? InvoiceType { get; set; }
    public DaltedorTransactionType? TransactionType { get; set; }
    public List<PosItem> Items { get; set; } = [];
    public List<PosPayment>? Payment { get; set; }
    public string? InvoiceNumber { get; set; }
    public string? ReferentDocumentNumber { get; set; }
    /// <summary>
    /// Read as local time. It picks the tax-rate set and must be strictly earlier than the DALTEDOR
    /// time.
    /// </summary>
    public DateTime? ReferentDocumentDT { get; set; }
    public Dictionary<string, string>? Options { get; set; }
    public string? RequestId { get; set; }

    /// <summary>Per-invoice extension key/values.</summary>
    public Dictionary<string, string>? InvoiceAdditionalFields { get; set; }
}
