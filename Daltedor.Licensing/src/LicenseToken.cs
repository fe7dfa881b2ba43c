namespace Daltedor.Licensing;

/// <summary>
/// A fully-decoded, structurally-valid, *cryptographically verified* license token.
/// Construct only via <see cref="LicenseTokenVerifier.Verify"/> — never directly.
/// </summary>
public sealed record LicenseToken(
    string Raw,
    string LicenseKey,
    string Product,
    string Tier,
    IReadOnlyList<string> Entitlements,
    int SeatLimit,
    string Device,
    string? Account,
    DateTimeOffset IssuedAt,
    DateTimeOffset ExpiresAt,
    DateTimeOffset? LicenseExpiresAt,
    string Jti)
{
    /// <summary>Convenience: is this the paid/pro tier?</summary>
    public bool IsPro => string.Equals(Tier, "pro", StringComparison.OrdinalIgnoreCase);

    /// <summary>When the signed token itself stops being acceptable — the moment the
    /// customer must come back online for a fresh activation.</summary>
    public bool IsExpired => DateTimeOffset.UtcNow >= ExpiresAt;

    /// <summary>Remaining validity of the signed token (negative when expired).</summary>
    public TimeSpan TimeRemaining => ExpiresAt - DateTimeOffset.UtcNow;

    /// <summary>True if the license grants the given entitlement slug (case-insensitive).</summary>
    public bool HasEntitlement(string slug)
        => Entitlements.Contains(slug, StringComparer.OrdinalIgnoreCase);
}
