/*
 * Walks a certificate up to a self-signed root one issuer at a time, taking each issuer from the
 * CA bundle when a bundled cert verifies, and otherwise downloading it from the current cert's AIA
 * CA Issuers addresses. Every issuer found is written to the cache directory that CaBundle
 * rescans, so later walks can stay local. Once a root is reached, X509Chain checks that the leaf
 * builds to that root through the collected intermediates, and the result reports this alongside
 * the chain; an unresolvable hop or an overlong walk yields null.
 */
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;

namespace Daltedor.Security;

/// <summary>
/// Completes the chain of a certificate using its Authority Information Access (AIA) extension.
///
/// Each issuer is looked up in the CA bundle first; otherwise it is fetched from the <c>CA Issuers</c> URLs of
/// the current cert and accepted only if it verifies as the issuer. Resolved issuers are cached to disk so
/// later connections and restarts can build the chain locally.
/// </summary>
public sealed class CaChainResolver : ICaChainResolver
{
    /// <summary>Maximum AIA hops when walking from a leaf up to its self-signed root.</summary>
    private const int MaxDepth = 8;

    private readonly HttpClient _http;
    private readonly ICaBundle _bundle;
    private readonly ILogger<CaChainResolver> _logger;
    private readonly string _cacheDir;

    public CaChainResolver(HttpClient http, ICaBundle bundle, IOptions<DaltedorOptions> options, ILogger<CaChainResolver> logger)
    {
        _http = http;
        _bundle = bundle;
        _logger = logger;
        var o = options.Value;
        _cacheDir = !string.IsNullOrWhiteSpace(o.CaBundleDirectory)
            ? o.CaBundleDirectory!
            : Path.Combine(o.DataDirectory, "certs");
    }

    public async Task<ResolvedCaChain?> ResolveAsync(X509Certificate2 leaf, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(leaf);

        var intermediates = new List<X509Certificate2>();
        X509Certificate2? root = null;
        var current = leaf;

        // Each pass resolves one issuer, so with MaxDepth 8 a leaf needing more than eight issuers
        // before a self-signed one leaves the loop with root still null.
        for (var depth = 0; depth < MaxDepth; depth++)
        {
            // Reached the trust anchor.
            if (IsSelfSigned(current))
            {
                // A self-signed leaf is returned as its own root with no intermediates.
                root = current;
                break;
            }

            // The bundle is consulted first, and the network only when no bundled cert verifies.
            var issuer = FindKnownIssuer(current)
                         ?? await FetchIssuerAsync(current, cancellationToken).ConfigureAwait(false);
            if (issuer is null)
            {
                _logger.LogWarning("Could not resolve the issuer of {Subject}; AIA chain incomplete.", current.Subject);
                // One missing link abandons the whole resolution, so a partial chain is never
                // returned.
                return null;
            }

            // Cached before the self-signed check so that roots are stored too; Cache writes only
            // when no file with the same name already exists there.
            Cache(issuer);

            if (IsSelfSigned(issuer))
            {
                root = issuer;
                break;
            }

            intermediates.Add(issuer);
            current = issuer;
        }

        // Never reached a self-signed root within MaxDepth hops (e.g. misconfigured AIA).
        if (root is null)
        {
            return null;
        }

        // LeafChainsToRoot can be false even though every hop verified, because X509Chain applies
        // its own checks, for instance on an expired leaf, which the walk itself never tests.
        var verified = VerifyLeafChainsTo(leaf, intermediates, root);
        _logger.LogInformation("Resolved CA chain for {Uid}: {Count} intermediate(s), root {Root}, verified={Ok}.",
            leaf.GetNameInfo(X509NameType.SimpleName, false), intermediates.Count, root.Subject, verified);
        return new ResolvedCaChain(intermediates, root, verified);
    }

    /// <summary>Finds an issuer in the merged bundle cache, accepted only if the signature verifies.</summary>
    private X509Certificate2? FindKnownIssuer(X509Certificate2 cert)
    {
        // Only trust an issuer that actually signed this cert. A subject-name match alone is wrong:
        // a cert in the bundle may carry the same subject with a different key or be expired. If no
        // name-matching cert verifies, the AIA fetch gets the real issuer.
        var now = DateTime.UtcNow;
        // Intermediates are listed before roots, and FindIssuer returns the first that verifies,
        // so this order decides which of several valid issuers is used.
        var candidates = _bundle.Intermediates.Concat(_bundle.Roots).ToList();
        var issuer = CertificateIssuer.FindIssuer(candidates, cert, now);
        if (issuer is null)
        {
            // Used only to explain the miss in the log; the result stays null and the caller goes
            // on to the AIA fetch.
            var sameName = candidates.Where(ca => ca.SubjectName.RawData.AsSpan().SequenceEqual(cert.IssuerName.RawData)).ToList();
            // The reason reads expired only when every same-name candidate is past NotAfter;
            // otherwise the log names the other cause.
            if (sameName.Count > 0)
            {
                _logger.LogWarning("Bundled/cached CA {Subject} does not verify as the issuer of {Leaf} ({Reason}); fetching the current issuer from the PKI instead.",
                    cert.Issuer, cert.Subject, sameName.All(ca => now > ca.NotAfter.ToUniversalTime()) ? "expired" : "different key or signature mismatch");
            }
        }
        return issuer;
    }

    private async Task<X509Certificate2?> FetchIssuerAsync(X509Certificate2 cert, CancellationToken cancellationToken)
    {
        // Addresses are tried in order and the first download that parses and verifies as the
        // issuer wins; a cert without an AIA extension returns null at once.
        foreach (var url in CaIssuerUrls(cert))
        {
            try
            {
                var bytes = await _http.GetByteArrayAsync(url, cancellationToken).ConfigureAwait(false);
                var parsed = LoadFlexible(bytes);
                if (parsed is null)
                {
                    continue;
                }
                // Accept only a *verified* issuer; AIA can point at a wrong or stale cert.
                if (CertificateIssuer.IsIssuerOf(parsed, cert))
                {
                    _logger.LogInformation("Fetched CA {Subject} from {Url}", parsed.Subject, url);
                    return parsed;
                }

                _logger.LogWarning("CA fetched from {Url} ({Subject}) is not a valid issuer of {Leaf}; ignoring it.", url, parsed.Subject, cert.Subject);
            }
            catch (Exception ex)
            {
                // A download or parse failure for one address is logged, and the next address is
                // tried.
                _logger.LogWarning("AIA fetch failed for {Url}: {Message}", url, ex.Message);
            }
        }
        return null;
    }

    private static IEnumerable<string> CaIssuerUrls(X509Certificate2 cert)
    {
        foreach (var ext in cert.Extensions)
        {
            // Yields the CA Issuers entries of every AIA extension present, lazily as the caller
            // iterates.
            if (ext is X509AuthorityInformationAccessExtension aia)
            {
                foreach (var url in aia.EnumerateCAIssuersUris())
                {
                    yield return url;
                }
            }
        }
    }

    private void Cache(X509Certificate2 cert)
    {
        try
        {
            Directory.CreateDirectory(_cacheDir);
            // Example: simple name "Issuing CA 1" with a thumbprint starting 0A1B2C3D gives
            // "Issuing CA 1-0A1B2C3D.cer"; the thumbprint prefix keeps certs that share a name in
            // separate files.
            var name = SafeFileName(cert.GetNameInfo(X509NameType.SimpleName, false)) + "-" + cert.Thumbprint[..8] + ".cer";
            var path = Path.Combine(_cacheDir, name);
            if (!File.Exists(path))
            {
                // Stored as DER, which CaBundle reads through its non-PEM path.
                File.WriteAllBytes(path, cert.Export(X509ContentType.Cert));
            }
        }
        catch (Exception ex)
        {
            // A cache failure only prevents later local reuse, so it is logged at debug level and
            // the resolution goes on.
            _logger.LogDebug(ex, "Could not cache CA {Subject}", cert.Subject);
        }
    }

    private static bool VerifyLeafChainsTo(X509Certificate2 leaf, IReadOnlyList<X509Certificate2> intermediates, X509Certificate2 root)
    {
        using var chain = new X509Chain();
        // Trust exactly the resolved root; do not fall back to the OS store for it.
        chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
        chain.ChainPolicy.CustomTrustStore.Add(root);
        // Revocation is not checked.
        chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
        foreach (var ca in intermediates)
        {
            // ExtraStore offers the intermediates as path candidates without making them trust
            // anchors.
            chain.ChainPolicy.ExtraStore.Add(ca);
        }
        return chain.Build(leaf);
    }

    private static bool IsSelfSigned(X509Certificate2 cert) => cert.SubjectName.RawData.AsSpan().SequenceEqual(cert.IssuerName.RawData);

    /// <summary>AIA URIs may serve DER (<c>.cer</c>/<c>.crt</c>) or PEM (<c>.pem</c>); accept either.</summary>
    private static X509Certificate2? LoadFlexible(byte[] bytes)
    {
        try
        {
            if (bytes.Length > 0 && bytes[0] == (byte)'-')
            {
                var collection = new X509Certificate2Collection();
                collection.ImportFromPem(System.Text.Encoding.ASCII.GetString(bytes).AsSpan());
                // A PEM response with several certificates yields only the first.
                return collection.Count > 0 ? collection[0] : null;
            }
            return X509CertificateLoader.LoadCertificate(bytes);
        }
        catch
        {
            // Fall back to a collection import, e.g. for a PKCS#7 bundle.
            try
            {
                var coll = new X509Certificate2Collection();
                coll.Import(bytes);
                return coll.Count > 0 ? coll[0] : null;
            }
            catch
            {
                return null;
            }
        }
    }

    private static string SafeFileName(string name)
    {
        var invalid = Path.GetInvalidFileNameChars();
        // A null name becomes "ca", and each character invalid in a file name on this platform
        // becomes an underscore.
        return new string((name ?? "ca").Select(c => invalid.Contains(c) ? '_' : c).ToArray());
    }
}
