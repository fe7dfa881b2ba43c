/*
 * Decides whether a server's TLS leaf certificate is accepted and returns the verdict with a
 * reason, the leaf thumbprint and the SHA-256 of its public key info. Evaluate dispatches on the
 * configured TrustMode: pinning compares that hash with the pin store and records it on first
 * contact, CustomCa builds a chain to a CA loaded from a configured file, and any other mode
 * validates against the OS store with online revocation. EvaluateWithAnchors instead anchors to
 * caller-supplied roots and falls back to Evaluate when none are given. Every chain-based path
 * also checks the hostname against SAN DNS names or the CN.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;

namespace Daltedor.Security;

/// <summary>
/// Decides whether a server TLS certificate is acceptable, either by public key
/// pinning (trust on first use), by a configured CA chain or by the OS trust store.
/// </summary>
public sealed class ServerTrustPolicy : IServerTrustPolicy
{
    private readonly ICertificatePinStore _pinStore;
    /// <summary>
    /// Options are read once at construction, so later option changes are not seen by this
    /// instance.
    /// </summary>
    private readonly DaltedorOptions _options;
    private readonly ILogger<ServerTrustPolicy> _logger;

    public ServerTrustPolicy(
        IOptions<DaltedorOptions> options,
        ICertificatePinStore pinStore,
        ILogger<ServerTrustPolicy> logger)
    {
        _pinStore = pinStore;
        _logger = logger;
        _options = options.Value;
    }

    public ServerTrustResult Evaluate(string host, X509Certificate2 leaf, IReadOnlyList<X509Certificate2> extraChain)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(host);
        ArgumentNullException.ThrowIfNull(leaf);

        // Both identifiers are computed before dispatch so every result, accepted or rejected,
        // carries them for audit.
        var spki = ComputeSpkiSha256(leaf);
        var thumbprint = leaf.Thumbprint;

        // Any mode other than Pinning or CustomCa, including System and undefined enum values,
        // goes to OS store validation.
        return _options.TrustMode switch
        {
            TrustMode.Pinning => EvaluatePinning(host, spki, thumbprint),
            TrustMode.CustomCa => EvaluateCustomCa(host, leaf, extraChain, spki, thumbprint),
            _ => EvaluateSystem(host, leaf, extraChain, spki, thumbprint),
        };
    }

    /// <param name="trustedRoots">
    /// Roots to anchor trust against. Only used when non-empty; otherwise falls back
    /// to <see cref="Evaluate"/>.
    /// </param>
    public ServerTrustResult EvaluateWithAnchors(
        string host,
        X509Certificate2 leaf,
        IReadOnlyList<X509Certificate2> extraChain,
        IReadOnlyList<X509Certificate2> trustedRoots,
        IReadOnlyList<X509Certificate2> intermediates)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(host);
        ArgumentNullException.ThrowIfNull(leaf);

        var spki = ComputeSpkiSha256(leaf);
        var thumbprint = leaf.Thumbprint;

        // An empty root list defers entirely to the configured mode, so the result's Mode can then
        // be Pinning or System rather than CustomCa.
        if (trustedRoots.Count == 0)
        {
            return Evaluate(host, leaf, extraChain);
        }

        using var chain = new X509Chain();
        // CustomRootTrust makes only the roots added below count as anchors; the OS store is not
        // consulted.
        chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
        // Revocation is not checked on this path.
        chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;

        foreach (var root in trustedRoots)
        {
            chain.ChainPolicy.CustomTrustStore.Add(root);
        }

        // Give the chain builder both the presented and the supplied intermediates.
        foreach (var cert in extraChain.Concat(intermediates))
        {
            chain.ChainPolicy.ExtraStore.Add(cert);
        }

        var built = chain.Build(leaf);
        // The hostname is checked only when the build succeeds; pathOk is false if either step
        // fails.
        var pathOk = built && MatchesHostname(leaf, host);

        if (pathOk)
        {
            return new ServerTrustResult(
                true,
                "Server certificate chains to the card-resolved root and matches the hostname.",
                thumbprint,
                spki,
                TrustMode.CustomCa);
        }

        // With no chain status entries the build is taken as successful, so the rejection is
        // attributed to the hostname.
        if (chain.ChainStatus.Length == 0)
        {
            return new ServerTrustResult(false, $"Server certificate chains to the resolved root but does not match hostname '{host}'.", thumbprint, spki, TrustMode.CustomCa);
        }

        // Each status message is trimmed and joined with "; " into one reason an operator can
        // read.
        var statuses = string.Join("; ", chain.ChainStatus.Select(s => s.StatusInformation.Trim()));

        return new ServerTrustResult(false, $"Server certificate does not chain to the resolved root: {statuses}", thumbprint, spki, TrustMode.CustomCa);
    }

    private ServerTrustResult EvaluatePinning(string host, string spki, string thumbprint)
    {
        // Pins are keyed by host, so the same key served under another host name is pinned
        // separately.
        if (_pinStore.TryGetPin(host, out var pinned))
        {
            // Both sides are uppercase hex from Convert.ToHexString, decoded to bytes and compared
            // in fixed time so the duration does not reveal how many leading bytes match;
            // differing lengths compare as unequal.
            var match = CryptographicOperations.FixedTimeEquals(
                Convert.FromHexString(pinned),
                Convert.FromHexString(spki));

            return match
                ? new ServerTrustResult(true, "Server public key matches the pinned value.", thumbprint, spki, TrustMode.Pinning)
                : new ServerTrustResult(false, "Server public key does not match the pinned value (possible MITM).", thumbprint, spki, TrustMode.Pinning);
        }

        // First use: record the key.
        _pinStore.SetPin(host, spki);
        // Logged as a warning because this key was accepted without any other check and every
        // later connection to the host is held to it.
        _logger.LogWarning("Pinned server public key for {Host} on first use (SPKI {Spki}).", host, spki);

        return new ServerTrustResult(true, "First use: server public key pinned.", thumbprint, spki, TrustMode.Pinning);
    }

    private ServerTrustResult EvaluateCustomCa(
        string host,
        X509Certificate2 leaf,
        IReadOnlyList<X509Certificate2> extraChain,
        string spki,
        string thumbprint)
    {
        // Missing configuration rejects the certificate instead of falling back to another mode.
        if (string.IsNullOrWhiteSpace(_options.TrustedCaCertificatePath))
        {
            return new ServerTrustResult(
                false,
                "TrustMode is CustomCa but Daltedor:TrustedCaCertificatePath is not configured.",
                thumbprint,
                spki,
                TrustMode.CustomCa);
        }

        X509Certificate2 customCa;
        try
        {
            // The CA file is read from disk on every evaluation.
            customCa = LoadCertificate(_options.TrustedCaCertificatePath);
        }
        catch (Exception ex)
        {
            // Any load failure, such as a missing file or unreadable content, becomes a rejected
            // result carrying the exception message instead of an exception to the caller.
            _logger.LogError(ex, "Failed to load the trusted CA from {Path}", _options.TrustedCaCertificatePath);
            return new ServerTrustResult(false, $"Could not load trusted CA: {ex.Message}", thumbprint, spki, TrustMode.CustomCa);
        }

        // Both the loaded CA and the chain are disposed when the evaluation returns.
        using (customCa)
        using (var chain = new X509Chain())
        {
            chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
            chain.ChainPolicy.CustomTrustStore.Add(customCa);
            // Revocation needs network access that may not exist on an offline site and
            // a site's own CA may not publish a CRL at all.
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;

            foreach (var extra in extraChain)
            {
                chain.ChainPolicy.ExtraStore.Add(extra);
            }

            var built = chain.Build(leaf);
            // The hostname is computed even when the build fails, but a build failure is reported
            // first.
            var hostOk = MatchesHostname(leaf, host);

            if (!built)
            {
                var statuses = string.Join("; ", chain.ChainStatus.Select(s => s.StatusInformation.Trim()));
                return new ServerTrustResult(false, $"Server certificate does not chain to the configured CA: {statuses}", thumbprint, spki, TrustMode.CustomCa);
            }

            if (!hostOk)
            {
                return new ServerTrustResult(false, $"Server certificate chains to the configured CA but does not match hostname '{host}'.", thumbprint, spki, TrustMode.CustomCa);
            }

            return new ServerTrustResult(true, "Server certificate chains to the configured CA and matches the hostname.", thumbprint, spki, TrustMode.CustomCa);
        }
    }

    private ServerTrustResult EvaluateSystem(
        string host,
        X509Certificate2 leaf,
        IReadOnlyList<X509Certificate2> extraChain,
        string spki,
        string thumbprint)
    {
        // Standard .NET validation against the OS certificate store.
        using var chain = new X509Chain();
        // Every certificate except the root is checked online; with no verification flags set, an
        // unavailable revocation status fails the build.
        chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
        chain.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;

        foreach (var extra in extraChain)
        {
            chain.ChainPolicy.ExtraStore.Add(extra);
        }

        var built = chain.Build(leaf);
        var hostOk = MatchesHostname(leaf, host);

        if (!built)
        {
            var statuses = string.Join("; ", chain.ChainStatus.Select(s => s.StatusInformation.Trim()));
            return new ServerTrustResult(false, $"Server certificate failed system validation: {statuses}", thumbprint, spki, TrustMode.SystemDefault);
        }

        if (!hostOk)
        {
            return new ServerTrustResult(false, $"Server certificate is valid against the OS trust store but does not match hostname '{host}'.", thumbprint, spki, TrustMode.SystemDefault);
        }

        return new ServerTrustResult(true, "Server certificate is valid against the OS trust store and matches the hostname.", thumbprint, spki, TrustMode.SystemDefault);
    }

    private static bool MatchesHostname(X509Certificate2 certificate, string host)
    {
        // Use the Subject Alternative Name when present; the CN is a legacy fallback.
        var san = certificate.Extensions["2.5.29.17"];
        // When a SAN extension exists the CN is never consulted, even if no DNS entry matches.
        if (san is not null)
        {
            // Reads the DNS entries of the extension; other entry kinds such as IP addresses are dropped.
            var dns = new X509SubjectAlternativeNameExtension(san.RawData, san.Critical).EnumerateDnsNames();

            foreach (var name in dns)
            {
                if (MatchesPattern(name, host)) return true;
            }

            return false;
        }

        // The subject's simple name, normally its CN, may be null, which MatchesPattern rejects.
        var cn = certificate.GetNameInfo(X509NameType.SimpleName, forIssuer: false);
        return MatchesPattern(cn, host);
    }

    private static bool MatchesPattern(string? pattern, string host)
    {
        // Exact matching ignores case; a null pattern never equals the non-empty host.
        if (string.Equals(pattern, host, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        // A single leading wildcard label, e.g. *.example.lan. It must cover exactly one
        // label so it cannot be used to match an unrelated parent domain.
        if (pattern is not null && pattern.StartsWith("*.", StringComparison.Ordinal))
        {
            // The suffix keeps its leading dot so the match is on whole labels.
            var suffix = pattern[1..]; // .example.lan
            // For pattern "*.example.lan": host "api.example.lan" leaves head "api" and matches;
            // "a.b.example.lan" leaves "a.b" and fails; "example.lan" lacks the dotted suffix and
            // fails; ".example.lan" is stopped by the length check.
            if (host.EndsWith(suffix, StringComparison.OrdinalIgnoreCase) && host.Length > suffix.Length)
            {
                var head = host[..^suffix.Length];
                return !head.Contains('.');
            }
        }

        return false;
    }

    private static string ComputeSpkiSha256(X509Certificate2 certificate)
    {
        // The hash covers the DER-encoded SubjectPublicKeyInfo, so a reissued certificate with the
        // same key keeps the same pin.
        var spki = certificate.PublicKey.ExportSubjectPublicKeyInfo();
        var hash = SHA256.HashData(spki);
        // Uppercase hex of 64 characters, the form the pin store holds and EvaluatePinning
        // decodes.
        return Convert.ToHexString(hash);
    }

    private static X509Certificate2 LoadCertificate(string path)
    {
        var bytes = File.ReadAllBytes(path);

        // PEM detection: a PEM file starts with "-----BEGIN"
        if (bytes.Length > 0 && bytes[0] == '-')
        {
            // The file is read a second time as text because the PEM parser takes a string.
            return X509Certificate2.CreateFromPem(File.ReadAllText(path));
        }

        // Anything not starting with '-' is loaded as binary certificate data such as DER.
        return X509CertificateLoader.LoadCertificate(bytes);
    }
}
