using System.Text.Json.Serialization;

namespace Daltedor.Core.Audit;

/// <summary>
/// Proof-of-audit delivery — the audited sum and limit together with the audit request payload
/// they correspond to.
/// </summary>
public sealed class ProofOfAuditRequest
{
    /// <summary>Audited sum.</summary>
    [JsonPropertyName("sum")] public ulong Sum { get; set; }
    /// <summary>Audited limit.</summary>
    [JsonPropertyName("limit")] public ulong Limit { get; set; }
    /// <summary>The audit request payload that the proof of audit corresponds to.</summary>
    [JsonPropertyName("auditRequestPayload")] public string AuditRequestPayload { get; set; } = string.Empty;
}
