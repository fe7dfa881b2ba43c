/*
 * Builds the invoice result sent back to the point of sale from a FiscalizationResultV2. FromV2
 * copies every field one to one and builds a new InvoiceResultTaxItem for each tax item. The alias
 * properties have getters only and read the main fields, so System.Text.Json writes both forms:
 * DALTEDORDateTime and DT carry the same value, and so do the other pairs. Because most members are
 * required, any new required property must also be set in FromV2 or it will not compile.
 */
using System.Text.Json.Serialization;
using Daltedor.Core.Fiscalization.V2;

namespace Daltedor.Core.Pos;

/// <summary>
/// Invoice result returned to the point of sale, with short wire aliases
/// for the date, counter, number, internal data and signature.
/// </summary>
public sealed class InvoiceResultDto
{
    public required string RequestedBy { get; set; }
    public required DateTime DALTEDORDateTime { get; set; }
    public required string InvoiceCounter { get; set; }
    public string? InvoiceCounterExtension { get; set; }
    public required string InvoiceNumber { get; set; }
    public required string VerificationUrl { get; set; }
    public required string VerificationQRCode { get; set; }
    public required string Journal { get; set; }
    public required string Messages { get; set; }
    public required string SignedBy { get; set; }
    public required string EncryptedInternalData { get; set; }
    public required string Signature { get; set; }
    public int TotalCounter { get; set; }
    public int TransactionTypeCounter { get; set; }
    public decimal TotalAmount { get; set; }
    public int? TaxGroupRevision { get; set; }
    public string? BusinessName { get; set; }
    public string? TIN { get; set; }
    public string? LocationName { get; set; }
    public string? Address { get; set; }
    public string? District { get; set; }
    public string? MRC { get; set; }
    public required List<InvoiceResultTaxItem> TaxItems { get; set; } = new();

    /// <summary>Wire aliases.</summary>
    [JsonPropertyName("DT")] public DateTime DT => DALTEDORDateTime;
    /// <summary>
    /// These aliases are computed on every read and store nothing, so they always match the fields
    /// they mirror.
    /// </summary>
    [JsonPropertyName("IC")] public string IC => InvoiceCounter;
    [JsonPropertyName("IN")] public string IN => InvoiceNumber;
    [JsonPropertyName("ID")] public string ID => EncryptedInternalData;
    [JsonPropertyName("S")] public string S => Signature;

    /// <summary>
    /// TaxItems is built as a new list with new elements, so changes to the result never reach
    /// v2.TaxItems.
    /// </summary>
    public static InvoiceResultDto FromV2(FiscalizationResultV2 v2)
    {
        return new InvoiceResultDto
        {
            RequestedBy = v2.RequestedBy,
            DALTEDORDateTime = v2.DateAndTime,
            InvoiceCounter = v2.InvoiceCounter,
            InvoiceCounterExtension = v2.InvoiceCounterExtension,
            InvoiceNumber = v2.InvoiceNumber,
            VerificationUrl = v2.VerificationUrl,
            VerificationQRCode = v2.VerificationQRCode,
            Journal = v2.Journal,
            Messages = v2.Messages,
            SignedBy = v2.SignedBy,
            EncryptedInternalData = v2.EncryptedInternalData,
            Signature = v2.Signature,
            TotalCounter = v2.TotalCounter,
            TransactionTypeCounter = v2.TransactionTypeCounter,
            TotalAmount = v2.TotalAmount,
            TaxGroupRevision = v2.TaxGroupRevision,
            BusinessName = v2.BusinessName,
            TIN = v2.TIN,
            LocationName = v2.LocationName,
            Address = v2.Address,
            District = v2.District,
            MRC = v2.MRC,
            TaxItems = v2.TaxItems.Select(t => new InvoiceResultTaxItem
            {
                CategoryOrderId = t.CategoryOrderId,
                CategoryId = t.CategoryId,
                CategoryType = t.CategoryType,
                Label = t.Label,
                Amount = t.Amount,
                Rate = t.Rate,
                CategoryName = t.CategoryName
            }).ToList()
        };
    }
}

/// <summary>
/// One tax line of the result. CategoryOrderId and CategoryId may be null, and every other member
/// must be set when the object is created.
/// </summary>
public sealed class InvoiceResultTaxItem
{
    public int? CategoryOrderId { get; set; }
    public int? CategoryId { get; set; }
    public required int CategoryType { get; set; }
    public required char Label { get; set; }
    public required decimal Amount { get; set; }
    public required decimal Rate { get; set; }
    public required string CategoryName { get; set; }
}
