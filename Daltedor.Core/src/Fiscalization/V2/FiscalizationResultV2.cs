/*
 * Fiscalization result for an invoice, serialized with System.Text.Json, with several properties
 * under short JSON names. InvoiceCounter and InvoiceNumber are computed from the counters, the
 * extension, the requester and the signer. They have no setters and change whenever those values
 * change.
 */
using System.Text.Json.Serialization;

namespace Daltedor.Core.Fiscalization.V2;

public sealed class FiscalizationResultV2
{
    public string RequestedBy { get; set; }

    [JsonPropertyName("DT")]
    public DateTime DateAndTime { get; set; }

    /// <summary>
    /// Example: TransactionTypeCounter 5, TotalCounter 12 and extension "AB" give "5/12AB"; with
    /// the default empty extension the result is "5/12".
    /// </summary>
    [JsonPropertyName("IC")]
    public string InvoiceCounter => $"{TransactionTypeCounter}/{TotalCounter}{InvoiceCounterExtension}";

    private string _invoiceCounterExtension = string.Empty;
    [JsonPropertyName("InvoiceCounterExtension")]
    public string InvoiceCounterExtension
    {
        get => _invoiceCounterExtension;
        set
        {
            // Only an empty string or exactly two characters pass; null throws as well.
            if (value == null || (value.Length != 0 && value.Length != 2))
                throw new ArgumentOutOfRangeException(nameof(InvoiceCounterExtension), $"{nameof(InvoiceCounterExtension)} has to be two characters long.");
            _invoiceCounterExtension = value;
        }
    }

    [JsonPropertyName("IN")]
    public string InvoiceNumber => $"{RequestedBy}-{SignedBy}-{TotalCounter}";

    public string VerificationUrl { get; set; }

    public string VerificationQRCode { get; set; }

    public string Journal { get; set; }

    public string SignedBy { get; set; }

    [JsonPropertyName("ID")]
    public string EncryptedInternalData { get; set; }

    [JsonPropertyName("S")]
    public string Signature { get; set; }

    public int TotalCounter { get; set; }

    public int TransactionTypeCounter { get; set; }

    // The total is stored rounded to 4 decimals.
    private decimal _totalAmount;
    public decimal TotalAmount
    {
        get => _totalAmount;
        // Math.Round with no mode rounds midpoints to even, so 1.23455 is stored as 1.2346 and
        // 1.23445 as 1.2344.
        set => _totalAmount = Math.Round(value, 4);
    }

    public int? TaxGroupRevision { get; set; }

    public string BusinessName { get; set; }

    public string TIN { get; set; }

    public string LocationName { get; set; }

    public string Address { get; set; }

    public string District { get; set; }

    public string Hash { get; set; }

    public string MRC { get; set; }

    public List<TaxItemV2> TaxItems { get; set; } = new();

    public string Messages { get; set; } = "Success";
}
