namespace Daltedor.Licensing;

/// <summary>A seat bound to a license.</summary>
public sealed record SlsSeat(
    string? Label,
    string DeviceFingerprint,
    DateTimeOffset? LastCheckedInAt);

/// <summary>Result of an activation that produced a bound license.</summary>
public sealed record SlsActivation(
    bool Ok,
    int Status,
    string? Token,
    string? LicenseKey,
    string? Tier,
    string? Error);
