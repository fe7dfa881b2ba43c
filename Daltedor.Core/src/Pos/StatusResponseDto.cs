/*
 * Describes the device status sent back to a till: PIN and audit flags, clock, last invoice
 * number, versions, device identity, code lists, tax rate groups, supported languages and UID.
 * Every string and collection starts empty rather than null, so serialised output shows empty
 * values. CurrentTaxRates is the only member that can come out as null.
 */
using System.Text.Json.Serialization;
using Daltedor.Core;
using Daltedor.Core.Fiscalization;

namespace Daltedor.Core.Pos;

public sealed class StatusResponseDto
{
    [JsonPropertyName("isPinRequired")]
    public bool IsPinRequired { get; set; }

    /// <summary>
    /// This read-only mirror repeats IsPinRequired under a PascalCase name, so serialised output
    /// carries both spellings while only the camelCase property holds state. AuditRequired and Gsc
    /// have the same kind of mirror.
    /// </summary>
    [JsonPropertyName("IsPinRequired")]
    public bool IsPinRequiredPascalCase => IsPinRequired;

    [JsonPropertyName("auditRequired")]
    public bool AuditRequired { get; set; }

    [JsonPropertyName("AuditRequired")]
    public bool AuditRequiredPascalCase => AuditRequired;

    [JsonPropertyName("daltedorDateTime")]
    public DateTime DaltedorDateTime { get; set; }

    [JsonPropertyName("lastInvoiceNumber")]
    public string LastInvoiceNumber { get; set; } = string.Empty;

    [JsonPropertyName("protocolVersion")]
    public string ProtocolVersion { get; set; } = string.Empty;

    [JsonPropertyName("secureElementVersion")]
    public string SecureElementVersion { get; set; } = string.Empty;

    [JsonPropertyName("hardwareVersion")]
    public string HardwareVersion { get; set; } = string.Empty;

    [JsonPropertyName("softwareVersion")]
    public string SoftwareVersion { get; set; } = string.Empty;

    [JsonPropertyName("deviceSerialNumber")]
    public string DeviceSerialNumber { get; set; } = string.Empty;

    [JsonPropertyName("make")]
    public string Make { get; set; } = string.Empty;

    [JsonPropertyName("model")]
    public string Model { get; set; } = string.Empty;

    [JsonPropertyName("mssc")]
    public List<string> Mssc { get; set; } = [];

    [JsonPropertyName("gsc")]
    public List<string> Gsc { get; set; } = [];

    /// <summary>
    /// It returns the same list instance as Gsc, so both JSON names always show identical contents.
    /// </summary>
    [JsonPropertyName("GSC")]
    public List<string> GSC => Gsc;

    [JsonPropertyName("taxCoreApi")]
    public string TaxCoreApi { get; set; } = string.Empty;

    [JsonPropertyName("currentTaxRates")]
    public DaltedorTaxRateGroup? CurrentTaxRates { get; set; }

    [JsonPropertyName("allTaxRates")]
    public DaltedorTaxRateGroup[] AllTaxRates { get; set; } = Array.Empty<DaltedorTaxRateGroup>();

    [JsonPropertyName("supportedLanguages")]
    public string[] SupportedLanguages { get; set; } = Array.Empty<string>();

    /// <summary>
    /// The property is spelled UID in code but serialises as lowercase uid.
    /// </summary>
    [JsonPropertyName("uid")]
    public string UID { get; set; } = string.Empty;
}
