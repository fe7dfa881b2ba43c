using System.Collections.Generic;

namespace Daltedor.Licensing;

/// <summary>
/// The activation identity values read from a card, in the shape the activation resolve request expects.
///
/// Only `environment` differs between environments — never the payload shape. Blank/placeholder
/// values are cleared before serialization so a partial card still produces a valid request.
/// </summary>
public sealed record CardIdentity(
    string Tin,
    string? BusinessName,
    string? LocationName,
    string? Address,
    string? District,
    string? CardUid,
    bool Sandbox)
{
    /// <summary>Serializable payload — blank fields are null, keyed exactly as the request requires.</summary>
    public Dictionary<string, object?> ToPayload() => new()
    {
        ["tin"]           = Tin,
        ["business_name"] = Clean(BusinessName),
        ["location_name"] = Clean(LocationName),
        ["address"]       = Clean(Address),
        ["district"]      = Clean(District),
        ["card_uid"]      = Clean(CardUid),
        ["environment"]   = Sandbox ? "sandbox" : "production",
    };

    // Defensive: a reader that returns a placeholder string (e.g. "—" or whitespace) must never
    // reach the resolve call as if it were a real value.
    private static string? Clean(string? s) =>
        string.IsNullOrWhiteSpace(s) || s == "—" ? null : s.Trim();
}
