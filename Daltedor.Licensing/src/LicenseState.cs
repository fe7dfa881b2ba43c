/*
 * What this device's licence is, as the service, the gate and the desk app show it. Built from
 * the stored token once the verifier has accepted it for this device; an expired token still
 * names the licence but no longer gives Pro.
 */
namespace Daltedor.Licensing;

/// <param name="ExpiresAt">When the signed token lapses: the offline grace, until the device checks in again.</param>
/// <param name="LicenseExpiresAt">When the licence itself ends, when the token says.</param>
public sealed record LicenseState(
    LicenseEdition Edition,
    string? Tier,
    string? LicenseKey,
    string? Account,
    DateTimeOffset? ExpiresAt,
    DateTimeOffset? LicenseExpiresAt,
    bool IsExpired)
{
    public static readonly LicenseState Unactivated = new(LicenseEdition.Unactivated, null, null, null, null, null, false);

    public bool IsActivated => Edition != LicenseEdition.Unactivated;

    public bool IsPro => Edition == LicenseEdition.Pro;

    /// <summary>Pro only while a Pro token has not expired; an expired token leaves the Free edition.</summary>
    public static LicenseState From(LicenseToken? token, DateTimeOffset now)
    {
        if (token is null)
        {
            return Unactivated;
        }
        var expired = now >= token.ExpiresAt;
        return new LicenseState(
            token.IsPro && !expired ? LicenseEdition.Pro : LicenseEdition.Free,
            token.Tier, token.LicenseKey, token.Account, token.ExpiresAt, token.LicenseExpiresAt, expired);
    }
}
