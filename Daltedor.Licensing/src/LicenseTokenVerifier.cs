/*
 * Checks dot-separated three-part tokens. It verifies the Ed25519 signature over the first two
 * parts before parsing anything, then checks expiry against an injectable clock and checks the
 * product claim, and finally maps the JSON claims into a LicenseToken. Both public verify methods
 * share one private routine that differs only in whether expiry is enforced. VerifyForDevice adds
 * an exact device match on top of the expiry-checking path. Every failure returns null instead of
 * throwing.
 */
using System.Text;
using System.Text.Json;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;

namespace Daltedor.Licensing;

/// <summary>
/// Verifies offline-activation tokens against the pinned Ed25519 PUBLIC key, entirely
/// in-process (client computer).
/// </summary>
public sealed class LicenseTokenVerifier
{
    /// <summary>
    /// The production public key (base64).
    /// </summary>
    public const string DefaultPublicKeyBase64 = "bS7bItvQqsW0ak9FkYkOaJr1wqgsDc0+Vjech/iJBjw=";

    /// <summary>The product identifier the token must be issued for.</summary>
    public const string ExpectedProduct = "xpos-esdc";

    private readonly Ed25519PublicKeyParameters _publicKey;
    private readonly TimeProvider _timeProvider;

    /// <summary>
    /// The key is decoded here, outside any try block, so a malformed base64 key throws from the
    /// constructor even though Verify itself never throws.
    /// </summary>
    public LicenseTokenVerifier(string? publicKeyBase64 = null, TimeProvider? timeProvider = null)
    {
        var raw = Convert.FromBase64String(publicKeyBase64 ?? DefaultPublicKeyBase64);
        _publicKey = new Ed25519PublicKeyParameters(raw, 0);
        // An injected TimeProvider lets callers pin the clock when testing expiry; without one,
        // the system clock is used.
        _timeProvider = timeProvider ?? TimeProvider.System;
    }

    /// <summary>
    /// Verify a <c>{header}.{base64url_payload}.{base64url_sig}</c> token.
    /// Returns the decoded <see cref="LicenseToken"/> or <c>null</c> on ANY failure.
    /// Never throws. (Expiry-checking verify — the normal path.)
    /// </summary>
    public LicenseToken? Verify(string token) => Verify(token, ignoreExpiry: false);

    /// <summary>
    /// Verify structure + product + SIGNATURE but do NOT check expiry.
    /// </summary>
    public LicenseToken? VerifyIgnoringExpiry(string token) => Verify(token, ignoreExpiry: true);

    private LicenseToken? Verify(string token, bool ignoreExpiry)
    {
        try
        {
            var parts = token.Split('.');
            if (parts.Length != 3) return null;

            // The signature covers the header and payload exactly as they appear in the token
            // text, so these bytes must not be re-encoded or normalized.
            var signingInput = Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]);
            var signature = Base64UrlDecode(parts[2]);

            var signer = new Ed25519Signer();
            signer.Init(false, _publicKey);
            signer.BlockUpdate(signingInput, 0, signingInput.Length);
            // The signature is rejected before the payload is decoded, so unsigned content never
            // reaches the JSON parser.
            if (!signer.VerifySignature(signature))
                return null;

            // Signature valid → now decode the payload JSON.
            using var doc = JsonDocument.Parse(Base64UrlDecode(parts[1]));
            var root = doc.RootElement;

            // The exp claim is mandatory, because a missing or non-integer value throws and the
            // catch turns that into null. Expiry is inclusive: a token whose exp equals the
            // current second is rejected.
            var exp = DateTimeOffset.FromUnixTimeSeconds(root.GetProperty("exp").GetInt64());
            if (!ignoreExpiry && _timeProvider.GetUtcNow() >= exp)
                return null;               // expired

            if (!string.Equals(Str(root, "product"), ExpectedProduct, StringComparison.Ordinal))
                return null;               // wrong product

            // A missing or non-array claim yields no entitlements, and null or empty strings are
            // dropped, so ["a", "", null] becomes ["a"]. A numeric element makes GetString throw,
            // which rejects the whole token.
            var entitlements = root.TryGetProperty("entitlements", out var ents) && ents.ValueKind == JsonValueKind.Array
                ? ents.EnumerateArray().Select(x => x.GetString() ?? string.Empty).Where(s => s.Length > 0).ToArray()
                : Array.Empty<string>();

            DateTimeOffset? licenseExp = null;
            // A license_expires_at that is not a number is treated as absent rather than as an
            // error.
            if (root.TryGetProperty("license_expires_at", out var le) && le.ValueKind == JsonValueKind.Number)
                licenseExp = DateTimeOffset.FromUnixTimeSeconds(le.GetInt64());

            // SeatLimit falls back to 1 when it is missing or not an Int32, and a missing iat
            // becomes the Unix epoch.
            return new LicenseToken(
                Raw: token,
                LicenseKey: Str(root, "sub"),
                Product: Str(root, "product"),
                Tier: root.TryGetProperty("tier", out var t) && t.ValueKind == JsonValueKind.String ? t.GetString()! : null!,
                Entitlements: entitlements,
                SeatLimit: root.TryGetProperty("seat_limit", out var sl) && sl.TryGetInt32(out var s) ? s : 1,
                Device: Str(root, "device"),
                Account: root.TryGetProperty("account", out var ac) && ac.ValueKind == JsonValueKind.String ? ac.GetString() : null,
                IssuedAt: DateTimeOffset.FromUnixTimeSeconds(root.TryGetProperty("iat", out var iat) ? iat.GetInt64() : 0),
                ExpiresAt: exp,
                LicenseExpiresAt: licenseExp,
                Jti: Str(root, "jti"));
        }
        catch
        {
            return null;                   // malformed → reject, never throw
        }
    }

    /// <summary>
    /// Verify AND bind the token to a specific device fingerprint (the client's own
    /// value). Rejects a perfectly-signed token that was issued for a different PC.
    /// </summary>
    public LicenseToken? VerifyForDevice(string token, string deviceFingerprint)
    {
        var license = Verify(token);
        if (license is null) return null;
        // The comparison is ordinal, so case matters. A token with no device claim carries an
        // empty string and matches only an empty fingerprint.
        if (!string.Equals(license.Device, deviceFingerprint, StringComparison.Ordinal))
            return null;
        return license;
    }

    /// <summary>
    /// Missing or non-string properties become an empty string, so they fail later equality checks
    /// instead of throwing.
    /// </summary>
    private static string Str(JsonElement e, string prop)
        => e.TryGetProperty(prop, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() ?? string.Empty : string.Empty;

    private static byte[] Base64UrlDecode(string s)
    {
        s = s.Replace('-', '+').Replace('_', '/');
        // Restores the stripped padding: a remainder of 2 adds "==" and a remainder of 3 adds "=".
        // A remainder of 1 is left unchanged, so decoding throws and Verify returns null.
        s = s + (s.Length % 4) switch { 2 => "==", 3 => "=", _ => string.Empty };
        return Convert.FromBase64String(s);
    }
}
