using System.Text.Json.Serialization;

namespace Daltedor.Core.Audit;

/// <summary>
/// Audit package delivery — encrypted envelope (key/iv/payload) plus the invoice number it
/// belongs to.
/// </summary>
public sealed class AuditPackageRequest
{
    /// <summary>AES key (raw bytes, JSON-base64).</summary>
    [JsonPropertyName("key")] public byte[] Key { get; set; } = [];
    /// <summary>AES IV (raw bytes, JSON-base64).</summary>
    [JsonPropertyName("iv")] public byte[] IV { get; set; } = [];
    /// <summary>Encrypted payload bytes (JSON-base64).</summary>
    [JsonPropertyName("payload")] public byte[] Payload { get; set; } = [];
    /// <summary>Invoice the audit package belongs to.</summary>
    [JsonPropertyName("invoicenumber")] public string InvoiceNumber { get; set; } = string.Empty;

    /// <summary>
    /// Minimum byte length of an inbound packed payload.
    /// </summary>
    public const int MinimumLength = 565;
}
