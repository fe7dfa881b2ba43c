/*
 * Reads CA certificates from the shipped directory and then the cache directory, drops duplicates
 * by thumbprint, and splits them into self-signed roots and everything else. Nothing is kept
 * between calls: every read of Roots or Intermediates and every BuildIssuerChain call rescans both
 * directories, so files later written into the cache directory appear on the next access.
 * BuildIssuerChain walks upward from a leaf through those lists, collecting intermediates until it
 * meets a self-signed issuer or finds none.
 */
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;

namespace Daltedor.Security;

/// <summary>
/// Loads the agent's trusted CA bundle from two directories, shipped roots first then the cache:
/// <list type="number">
///   <item><description><c>&lt;BaseDirectory&gt;/certs</c> — root certs shipped with the installer.</description></item>
///   <item><description><see cref="DaltedorOptions.CaBundleDirectory"/> (default <c>&lt;DataDirectory&gt;/certs</c>) — roots plus intermediates
///   fetched at runtime via AIA and cached here.</description></item>
/// </list>
/// Self-signed certs (subject == issuer) are placed in <see cref="Roots"/>; everything else in <see cref="Intermediates"/>.
/// </summary>
public sealed class CaBundle : ICaBundle
{
    private readonly string _shippedDir;
    private readonly string _cacheDir;
    private readonly ILogger<CaBundle> _logger;
    /// <summary>
    /// Set once the empty-bundle warning has been logged, so repeated reloads of an empty bundle
    /// warn only once per instance.
    /// </summary>
    private bool _loggedEmpty;

    public IReadOnlyList<X509Certificate2> Roots => Load().Roots;
    public IReadOnlyList<X509Certificate2> Intermediates => Load().Intermediates;

    public CaBundle(IOptions<DaltedorOptions> options, ILogger<CaBundle> logger)
    {
        _logger = logger;
        var o = options.Value;
        _shippedDir = Path.Combine(AppContext.BaseDirectory, "certs");
        // Falls back to DataDirectory/certs when CaBundleDirectory is null, empty or whitespace;
        // CaChainResolver derives its cache directory by the same rule, so both use one directory.
        _cacheDir = !string.IsNullOrWhiteSpace(o.CaBundleDirectory)
            ? o.CaBundleDirectory!
            : Path.Combine(o.DataDirectory, "certs");
    }

    private (List<X509Certificate2> Roots, List<X509Certificate2> Intermediates) Load()
    {
        var roots = new List<X509Certificate2>();
        var intermediates = new List<X509Certificate2>();
        // Shared across both directories, so when a certificate appears in both, only the shipped
        // copy loaded first is kept.
        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        LoadDirectory(_shippedDir, roots, intermediates, seen);
        LoadDirectory(_cacheDir, roots, intermediates, seen);

        if (roots.Count == 0 && intermediates.Count == 0 && !_loggedEmpty)
        {
            _loggedEmpty = true;
            _logger.LogWarning("No CA bundle certificates found in {Shipped} or {Cache}; server trust and client-chain completion will rely on the OS store until the card resolves and caches a chain.",
                _shippedDir, _cacheDir);
        }

        return (roots, intermediates);
    }

    private void LoadDirectory(string dir, List<X509Certificate2> roots, List<X509Certificate2> intermediates, HashSet<string> seen)
    {
        if (!Directory.Exists(dir))
        {
            return;
        }

        foreach (var file in Directory.EnumerateFiles(dir).Where(f =>
                     f.EndsWith(".pem", StringComparison.OrdinalIgnoreCase) ||
                     f.EndsWith(".cer", StringComparison.OrdinalIgnoreCase) ||
                     f.EndsWith(".crt", StringComparison.OrdinalIgnoreCase) ||
                     f.EndsWith(".der", StringComparison.OrdinalIgnoreCase)))
        {
            foreach (var cert in LoadCertificates(file, _logger))
            {
                if (!seen.Add(cert.Thumbprint))
                {
                    continue;
                }
                // Only the raw subject and issuer names are compared, so a cert whose two names
                // match lands in Roots without any signature check.
                if (IsSelfSigned(cert))
                {
                    roots.Add(cert);
                }
                else
                {
                    intermediates.Add(cert);
                }
            }
        }
    }

    public IReadOnlyList<X509Certificate2> BuildIssuerChain(X509Certificate2 leaf)
    {
        var (roots, intermediates) = Load();
        var chain = new List<X509Certificate2>();
        var current = leaf;
        var now = DateTime.UtcNow;
        // Caps the walk at eight issuers so certificates that name each other in a loop cannot
        // spin forever. Example: leaf → intermediate A → self-signed root R adds A on the first
        // pass, then finds R and stops, giving [A].
        for (var guard = 0; guard < 8; guard++)
        {
            if (IsSelfSigned(current))
            {
                break;
            }
            // Intermediates come before roots and FindIssuer takes the first match, so the list
            // order decides which verifying candidate is chosen.
            var issuer = CertificateIssuer.FindIssuer(intermediates.Concat(roots), current, now);
            // Never emit a self-signed cert as a chain member — it is the trust anchor, not a chain entry.
            if (issuer is null || IsSelfSigned(issuer))
            {
                break;
            }
            chain.Add(issuer);
            current = issuer;
        }
        return chain;
    }

    private static bool IsSelfSigned(X509Certificate2 cert) => cert.SubjectName.RawData.AsSpan().SequenceEqual(cert.IssuerName.RawData);

    /// <summary>
    /// Loads certificates from a file. A single <see cref="X509Certificate2"/> constructor only reads
    /// the first certificate of a multi-certificate bundle, so PEM files
    /// are imported through <see cref="X509Certificate2Collection"/> instead.
    /// </summary>
    private static IEnumerable<X509Certificate2> LoadCertificates(string file, ILogger logger)
    {
        var list = new List<X509Certificate2>();
        try
        {
            var bytes = File.ReadAllBytes(file);
            // PEM starts with the '-' of its framing; anything else is treated as DER.
            if (bytes.Length > 0 && bytes[0] == (byte)'-')
            {
                var collection = new X509Certificate2Collection();
                // Reads the file again as text so that every PEM block is imported, not just the
                // first.
                collection.ImportFromPemFile(file);
                list.AddRange(collection);
            }
            else
            {
                // An empty file also lands here and throws, which the catch below turns into a
                // skipped file.
                list.Add(X509CertificateLoader.LoadCertificate(bytes));
            }
        }
        catch (Exception ex)
        {
            // Any read or parse failure skips the whole file and returns an empty list instead of
            // stopping the directory scan.
            logger.LogWarning(ex, "Skipping CA file {File}: {Message}", file, ex.Message);
        }
        return list;
    }
}
