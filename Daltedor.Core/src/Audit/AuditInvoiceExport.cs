/*
 * Turns one just-fiscalized invoice into the audit record written to disk.
 * AuditInvoiceFactory.Create copies the POS request into AuditInvoiceRequest, and the signed
 * receipt, computed tax totals and certificate fields into AuditInvoiceResult.
 * AuditInvoiceDocument.Serialize then writes the whole record as JSON under the exchange property
 * names fixed by the attributes. The model classes hold no logic: every value is set by Create,
 * and the shared options write every property, null or not. Dictionaries and lists are built as
 * new instances, so later edits to the request do not alter a document already built.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Pos;

namespace Daltedor.Core.Audit;

/// <summary>
/// The on-disk shape of one invoice's audit record: the signed exchange document extended with
/// the journal text and certificate metadata, serialized with the exchange property names.
/// </summary>
public sealed class AuditInvoiceDocument
{
    /// <summary>The JSON options used for serialization (property names come from the attributes).</summary>
    public static readonly JsonSerializerOptions Json = new()
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.Never,
    };

    /// <summary>
    /// With DefaultIgnoreCondition.Never, every property below is written even when null, so the
    /// record always carries the same set of keys.
    /// </summary>
    [JsonPropertyName("invoiceId")] public long InvoiceId { get; set; }

    /// <summary>
    /// The receipt's internal id. Always null from this station.
    /// </summary>
    [JsonPropertyName("internalData")] public object? InternalData { get; set; }

    [JsonPropertyName("paymentTypeId")] public int PaymentTypeId { get; set; }
    [JsonPropertyName("source")] public int Source { get; set; }
    /// <summary>
    /// Both halves start as empty objects, so a document built without Create still serializes them
    /// as objects rather than null.
    /// </summary>
    [JsonPropertyName("request")] public AuditInvoiceRequest Request { get; set; } = new();
    [JsonPropertyName("result")] public AuditInvoiceResult Result { get; set; } = new();

    /// <summary>Serializes with <see cref="Json"/>.</summary>
    public string Serialize() => JsonSerializer.Serialize(this, Json);
}

/// <summary>The request half of an audit invoice document (the signed, fiscalized payload).</summary>
public sealed class AuditInvoiceRequest
{
    /// <summary>
    /// Null is written as JSON null. Create leaves it null when the POS time falls outside the
    /// allowed range.
    /// </summary>
    [JsonPropertyName("dateAndTimeOfIssue")] public DateTime? DateAndTimeOfIssue { get; set; }
    [JsonPropertyName("cashier")] public string? Cashier { get; set; }
    [JsonPropertyName("buyerId")] public string? BuyerId { get; set; }
    [JsonPropertyName("buyerCostCenterId")] public string? BuyerCostCenterId { get; set; }
    [JsonPropertyName("invoiceType")] public int InvoiceType { get; set; }
    [JsonPropertyName("transactionType")] public int TransactionType { get; set; }
    /// <summary>
    /// The list starts empty, and Create falls back to an empty list when the request has no
    /// payments, so this is written as [] rather than null.
    /// </summary>
    [JsonPropertyName("payment")] public List<AuditPayment> Payment { get; set; } = [];
    [JsonPropertyName("invoiceNumber")] public string? InvoiceNumber { get; set; }
    [JsonPropertyName("referentDocumentNumber")] public string? ReferentDocumentNumber { get; set; }
    [JsonPropertyName("referentDocumentDT")] public DateTime? ReferentDocumentDT { get; set; }
    /// <summary>
    /// Create always gives Options a dictionary, empty when the request has none, so it serializes
    /// as {}. The additional-field maps become null instead when empty.
    /// </summary>
    [JsonPropertyName("options")] public Dictionary<string, string>? Options { get; set; }
    [JsonPropertyName("invoiceAdditionalFields")] public Dictionary<string, string>? InvoiceAdditionalFields { get; set; }
    [JsonPropertyName("items")] public List<AuditItem> Items { get; set; } = [];
}

/// <summary>The result half: the response exchange fields plus this station's additions.</summary>
public sealed class AuditInvoiceResult
{
    /// <summary>
    /// Create fills both this field and SignedBy with the same certificate UID.
    /// </summary>
    [JsonPropertyName("requestedBy")] public string? RequestedBy { get; set; }
    /// <summary>
    /// The field is not nullable, so it is always written. Create gives it Kind Unspecified, which
    /// System.Text.Json writes with no trailing Z or offset.
    /// </summary>
    [JsonPropertyName("daltedorDateTime")] public DateTime DALTEDORDateTime { get; set; }
    [JsonPropertyName("invoiceCounter")] public string? InvoiceCounter { get; set; }
    [JsonPropertyName("invoiceCounterExtension")] public string? InvoiceCounterExtension { get; set; }
    [JsonPropertyName("invoiceNumber")] public string? InvoiceNumber { get; set; }
    /// <summary>
    /// The signed verification URL taken from the stored receipt.
    /// </summary>
    [JsonPropertyName("verificationUrl")] public string? VerificationUrl { get; set; }
    /// <summary>Receipt QR code (exchange property <c>verificationQRCode</c>).</summary>
    [JsonPropertyName("verificationQRCode")] public string? VerificationQRCode { get; set; }
    [JsonPropertyName("journal")] public string? Journal { get; set; }
    [JsonPropertyName("messages")] public string? Messages { get; set; }
    [JsonPropertyName("signedBy")] public string? SignedBy { get; set; }
    [JsonPropertyName("encryptedInternalData")] public string? EncryptedInternalData { get; set; }
    [JsonPropertyName("signature")] public string? Signature { get; set; }
    [JsonPropertyName("totalCounter")] public int TotalCounter { get; set; }
    [JsonPropertyName("transactionTypeCounter")] public int TransactionTypeCounter { get; set; }
    /// <summary>
    /// Create rounds this to four places using decimal.Round's to-even midpoint rule: 12.34565
    /// becomes 12.3456 and 12.34575 becomes 12.3458.
    /// </summary>
    [JsonPropertyName("totalAmount")] public decimal TotalAmount { get; set; }
    [JsonPropertyName("taxGroupRevision")] public int? TaxGroupRevision { get; set; }
    /// <summary>Exchange property <c>taxItems</c> — the computed per-band tax totals.</summary>
    [JsonPropertyName("taxItems")] public List<AuditTaxItem> TaxItems { get; set; } = [];
    [JsonPropertyName("businessName")] public string? BusinessName { get; set; }
    /// <summary>
    /// The business identity fields, from name through district, come from the certificate's
    /// subject fields in Create, not from the request.
    /// </summary>
    [JsonPropertyName("tin")] public string? TIN { get; set; }
    [JsonPropertyName("locationName")] public string? LocationName { get; set; }
    [JsonPropertyName("address")] public string? Address { get; set; }
    [JsonPropertyName("district")] public string? District { get; set; }
    [JsonPropertyName("mrc")] public string? MRC { get; set; }
}

/// <summary>One receipt line (mirrors <see cref="PosItem"/> plus the additional fields).</summary>
public sealed class AuditItem
{
    /// <summary>
    /// Quantity, unit price and total are nullable, so a line without them is written with JSON
    /// nulls.
    /// </summary>
    [JsonPropertyName("gtin")] public string? Gtin { get; set; }
    [JsonPropertyName("name")] public string? Name { get; set; }
    [JsonPropertyName("quantity")] public decimal? Quantity { get; set; }
    /// <summary>
    /// System.Text.Json writes each char as a one-character string, so this becomes a JSON array of
    /// strings.
    /// </summary>
    [JsonPropertyName("labels")] public List<char> Labels { get; set; } = [];
    [JsonPropertyName("unitPrice")] public decimal? UnitPrice { get; set; }
    [JsonPropertyName("totalAmount")] public decimal? TotalAmount { get; set; }
    [JsonPropertyName("itemAdditionalFields")] public Dictionary<string, string>? ItemAdditionalFields { get; set; }
}

/// <summary>One tender line (mirrors <see cref="PosPayment"/>).</summary>
public sealed class AuditPayment
{
    /// <summary>
    /// Create narrows the POS payment type through a byte cast before storing it here.
    /// </summary>
    [JsonPropertyName("amount")] public decimal Amount { get; set; }
    [JsonPropertyName("paymentType")] public int PaymentType { get; set; }
    [JsonPropertyName("paymentAdditionalFields")] public Dictionary<string, string>? PaymentAdditionalFields { get; set; }
}

/// <summary>One per-(class, band) tax accumulator (mirrors <see cref="ComputedTaxItem"/>).</summary>
public sealed class AuditTaxItem
{
    /// <summary>
    /// Create copies tax items field for field in the order of the computed list, without sorting
    /// or merging them.
    /// </summary>
    [JsonPropertyName("categoryOrderId")] public int? CategoryOrderId { get; set; }
    [JsonPropertyName("categoryId")] public int? CategoryId { get; set; }
    [JsonPropertyName("categoryType")] public int CategoryType { get; set; }
    /// <summary>
    /// The label is written as a one-character JSON string.
    /// </summary>
    [JsonPropertyName("label")] public char Label { get; set; }
    [JsonPropertyName("amount")] public decimal Amount { get; set; }
    [JsonPropertyName("rate")] public decimal Rate { get; set; }
    [JsonPropertyName("categoryName")] public string? CategoryName { get; set; }
}

/// <summary>
/// Builds an <see cref="AuditInvoiceDocument"/> from an invoice that just fiscalized: the
/// request half from the POS request, the result half from the signed
/// <see cref="InvoiceReceipt"/> plus the journal text and certificate metadata.
/// Deterministic: <see cref="AuditInvoiceResult.DALTEDORDateTime"/> is <see cref="InvoiceReceipt.DaltedorDateTime"/>
/// with Kind=Unspecified, so identical inputs yield identical
/// <see cref="AuditInvoiceDocument.Serialize"/> output.
/// </summary>
public static class AuditInvoiceFactory
{
    // Allowed range for DALTEDOR date-times: 01/01/1900 00:00:01 .. 31/12/9999 23:59:59 (UTC).
    static readonly DateTime MinSpecDate = new(1900, 1, 1, 0, 0, 1, DateTimeKind.Utc);
    /// <summary>
    /// Both bounds are inclusive. DateTime comparison ignores Kind, so a Local or Unspecified value
    /// is compared by its raw ticks as if it were UTC. Example: midnight at the start of the first
    /// allowed day is one second below the minimum, so it is dropped.
    /// </summary>
    static readonly DateTime MaxSpecDate = new(9999, 12, 31, 23, 59, 59, DateTimeKind.Utc);

    /// <summary>
    /// POS timestamps are optional in the audit record: out-of-range values are omitted rather
    /// than written into the record.
    /// </summary>
    static bool IsWithinSpecRange(DateTime? value) =>
        !value.HasValue || (value.Value >= MinSpecDate && value.Value <= MaxSpecDate);

    /// <summary>
    /// Preconditions: request.InvoiceType and request.TransactionType must have values, since
    /// .Value on an empty nullable throws InvalidOperationException, and request.Items must not be
    /// null. request.Payment may be null. Enum codes are stored through a byte cast.
    /// </summary>
    public static AuditInvoiceDocument Create(
        PosInvoiceRequest request, SignInvoiceResult signResult, InvoiceReceipt receipt,
        IReadOnlyList<ComputedTaxItem> taxItems, TaxCoreCertificateInfo cert,
        string journalText, int? taxGroupRevision, string? mrc)
    {
        // Each non-empty dictionary is copied into a new instance. Example: a payment with an
        // empty AdditionalFields map yields null, and one with two entries yields a separate
        // two-entry copy.
        var item = new AuditInvoiceDocument
        {
            InvoiceId = 0,
            InternalData = null,        // never set from this station
            PaymentTypeId = 0,          // unused for POS invoices
            Source = 0,                 // API default
            Request = new AuditInvoiceRequest
            {
                DateAndTimeOfIssue = IsWithinSpecRange(request.DateAndTimeOfIssue) ? request.DateAndTimeOfIssue : null,
                Cashier = request.Cashier,
                BuyerId = request.BuyerId,
                BuyerCostCenterId = request.BuyerCostCenterId,
                InvoiceType = (byte)request.InvoiceType!.Value,
                TransactionType = (byte)request.TransactionType!.Value,
                Payment = request.Payment?.Select(p => new AuditPayment
                {
                    Amount = p.Amount,
                    PaymentType = (byte)p.PaymentType,
                    PaymentAdditionalFields = p.AdditionalFields is { Count: > 0 }
                        ? new Dictionary<string, string>(p.AdditionalFields) : null,
                }).ToList() ?? [],
                InvoiceNumber = request.InvoiceNumber,
                ReferentDocumentNumber = request.ReferentDocumentNumber,
                ReferentDocumentDT = request.ReferentDocumentDT,
                Options = request.Options is { Count: > 0 }
                    ? new Dictionary<string, string>(request.Options) : new Dictionary<string, string>(),
                InvoiceAdditionalFields = request.InvoiceAdditionalFields is { Count: > 0 }
                    ? new Dictionary<string, string>(request.InvoiceAdditionalFields) : null,
                Items = request.Items.Select(i => new AuditItem
                {
                    Gtin = i.Gtin,
                    Name = i.Name,
                    Quantity = i.Quantity,
                    Labels = [.. i.NormalizedLabels],
                    UnitPrice = i.UnitPrice,
                    TotalAmount = i.EffectiveTotal,
                    ItemAdditionalFields = i.AdditionalFields is { Count: > 0 }
                        ? new Dictionary<string, string>(i.AdditionalFields) : null,
                }).ToList(),
            },
            Result = new AuditInvoiceResult
            {
                RequestedBy = cert.Uid,
                SignedBy = cert.Uid,
                DALTEDORDateTime = DateTime.SpecifyKind(receipt.DaltedorDateTime, DateTimeKind.Unspecified),
                InvoiceCounter = receipt.InvoiceCounter,
                InvoiceCounterExtension = receipt.CounterExtension,
                InvoiceNumber = receipt.InvoiceNumber,
                TaxItems = taxItems.Select(t => new AuditTaxItem
                {
                    CategoryOrderId = t.CategoryOrderId,
                    CategoryId = t.CategoryId,
                    CategoryType = t.CategoryType,
                    Label = t.Label,
                    Amount = t.Amount,
                    Rate = t.Rate,
                    CategoryName = t.CategoryName,
                }).ToList(),
                VerificationUrl = receipt.VerificationUrl,
                VerificationQRCode = null,
                Journal = journalText,
                Messages = "Success",
                EncryptedInternalData = receipt.EncryptedInternalDataBase64,
                Signature = receipt.SignatureBase64,
                TotalCounter = receipt.TotalCounter,
                TransactionTypeCounter = receipt.TransactionTypeCounter,
                TotalAmount = decimal.Round(receipt.TotalAmount, 4),
                TaxGroupRevision = taxGroupRevision,
                BusinessName = cert.Organization,
                TIN = cert.Tin,
                LocationName = cert.OrganizationUnit,
                Address = cert.StreetAddress,
                District = cert.State,
                MRC = mrc,
            },
        };

        // The document is returned unserialized, and Serialize produces the JSON text. The
        // messages field is always Success and the QR code always null, so only the request,
        // receipt, tax items, journal and certificate vary between records.
        return item;
    }
}
