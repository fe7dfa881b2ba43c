/*
 * Opens card signing sessions from the current user's personal certificate store on Windows.
 * OpenSession keeps certificates that have a private key and are valid right now,
 * SelectCertificate ranks them, and CertStoreSession wraps the chosen certificate with its RSA or
 * ECDSA private key. The session then owns the certificate and key and disposes them together. The
 * PIN is applied to the key only when SilentCng did not open it. Callers pass hashes they computed
 * themselves to SignRsa or SignEcdsa, chosen by KeyType.
 */
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;

namespace Daltedor.SmartCard;

/// <summary>
/// Windows path: uses a personal certificate with a private key from the CurrentUser store.
/// Key operations use CNG where available.
/// </summary>
[SupportedOSPlatform("windows")]
public sealed class CertStoreKeyProvider : ISmartCardKeyProvider
{
    private const string SmartCardKsp = "Microsoft Smart Card Key Storage Provider";
    private const string TaxCoreOidPrefix = "1.3.6.1.4.1.49952.";
    private readonly DaltedorOptions _options;
    private readonly ILogger<CertStoreKeyProvider> _logger;

    public CertStoreKeyProvider(IOptions<DaltedorOptions> options, ILogger<CertStoreKeyProvider> logger)
    {
        _options = options.Value;
        _logger = logger;
    }

    public string Name => "Windows Certificate Store (CNG)";

    public bool IsAvailable() => OperatingSystem.IsWindows();

    public ISmartCardSession OpenSession(char[] pin, string? readerName = null)
    {
        ArgumentNullException.ThrowIfNull(pin);
        using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadOnly);

        // Both bounds are checked against local time, so a certificate that is not yet valid is
        // skipped just like an expired one.
        X509Certificate2Collection all = store.Certificates;
        var candidates = all
            .Where(static c => c.HasPrivateKey)
            .Where(static c => c.NotAfter > DateTime.Now && c.NotBefore <= DateTime.Now)
            .ToList();
        if (candidates.Count == 0)
        {
            DisposeAllExcept(all, null);
            throw new SmartCardException(
                SmartCardErrorKind.NoCertificate,
                "No valid client certificate with a private key in CurrentUser\\My.");
        }

        X509Certificate2 certificate = SelectCertificate(candidates);
        DisposeAllExcept(all, certificate);
        _logger.LogDebug("Using certificate {Thumbprint} ({Subject}) from the Windows store",
            certificate.Thumbprint, certificate.Subject);
        return new CertStoreSession(certificate, pin);
    }

    /// <summary>
    /// Picks in this order: the first certificate SilentCng can open silently, then the first
    /// TaxCoreOidPrefix certificate, then the first one backed by SmartCardKsp, then simply the
    /// first. The silent search covers only the TaxCoreOidPrefix certificates if there are any,
    /// otherwise all of them. Example: A has no extension but opens silently, and B has the
    /// extension but does not. The silent search covers only [B], finds nothing, and B is returned.
    /// </summary>
    private X509Certificate2 SelectCertificate(List<X509Certificate2> candidates)
    {
        List<X509Certificate2> withTaxCoreExtension = candidates.Where(HasTaxCoreExtension).ToList();
        X509Certificate2? silentCandidate = (withTaxCoreExtension.Count > 0 ? withTaxCoreExtension : candidates)
            .FirstOrDefault(SilentCng.CanOpenSilently);
        if (silentCandidate is not null)
        {
            return silentCandidate;
        }

        if (withTaxCoreExtension.Count > 0)
        {
            return withTaxCoreExtension[0];
        }

        foreach (X509Certificate2 candidate in candidates)
        {
            if (IsSmartCardBacked(candidate))
            {
                return candidate;
            }
        }

        return candidates[0];
    }

    private static void DisposeAllExcept(X509Certificate2Collection certificates, X509Certificate2? keep)
    {
        foreach (X509Certificate2 c in certificates)
        {
            if (!ReferenceEquals(c, keep))
            {
                c.Dispose();
            }
        }
    }

    private static bool HasTaxCoreExtension(X509Certificate2 certificate)
    {
        foreach (X509Extension extension in certificate.Extensions)
        {
            if (extension.Oid?.Value?.StartsWith(TaxCoreOidPrefix, StringComparison.Ordinal) == true)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// RSA is tried first, and an RSA key that is not CNG falls through to the ECDSA check. A
    /// CryptographicException while reading the key is logged and counted as not card-backed, so
    /// selection moves on.
    /// </summary>
    private bool IsSmartCardBacked(X509Certificate2 certificate)
    {
        try
        {
            using RSA? rsa = certificate.GetRSAPrivateKey();
            if (rsa is RSACng cng)
            {
                return string.Equals(
                    cng.Key.Provider?.Provider, SmartCardKsp, StringComparison.OrdinalIgnoreCase);
            }

            using ECDsa? ecdsa = certificate.GetECDsaPrivateKey();
            if (ecdsa is ECDsaCng cngEcdsa)
            {
                return string.Equals(
                    cngEcdsa.Key.Provider?.Provider, SmartCardKsp, StringComparison.OrdinalIgnoreCase);
            }
        }
        catch (CryptographicException ex)
        {
            _logger.LogDebug(ex, "Failed to inspect key provider for {Thumbprint}", certificate.Thumbprint);
        }

        return false;
    }
}

/// <summary>
/// A certificate plus key handle kept alive for the duration of the card session. The PIN (when
/// provided) is applied to the CNG key's native property.
/// </summary>
[SupportedOSPlatform("windows")]
internal sealed class CertStoreSession : ISmartCardSession, IClientCertificateSession
{
    private const string PinProperty = "SmartCardPin";
    private readonly X509Certificate2 _certificate;
    private readonly RSA? _rsa;
    private readonly ECDsa? _ecdsa;
    private bool _disposed;

    /// <summary>
    /// Keys are tried in this order: the SilentCng RSA key, then the certificate's RSA key with the
    /// PIN applied, then its ECDSA key with the PIN applied. If none of these works, the
    /// constructor throws NoPrivateKey and no session is created.
    /// </summary>
    public CertStoreSession(X509Certificate2 certificate, char[] pin)
    {
        _certificate = certificate;

        RSACng? silentRsa = SilentCng.TryOpenRsa(certificate, pin);
        if (silentRsa is not null)
        {
            _rsa = silentRsa;
            KeyType = SmartCardKeyType.Rsa;
            KeySizeBits = silentRsa.KeySize;
            return;
        }

        _rsa = certificate.GetRSAPrivateKey();
        if (_rsa is not null)
        {
            KeyType = SmartCardKeyType.Rsa;
            KeySizeBits = _rsa.KeySize;
            TrySetPin(_rsa, pin);
            return;
        }

        _ecdsa = certificate.GetECDsaPrivateKey()
            ?? throw new SmartCardException(
                SmartCardErrorKind.NoPrivateKey, "Selected certificate has no usable RSA or ECDSA private key.");
        KeyType = SmartCardKeyType.Ecdsa;
        KeySizeBits = _ecdsa.KeySize;
        TrySetPin(_ecdsa, pin);
    }

    public SmartCardKeyType KeyType { get; }

    public int KeySizeBits { get; }

    public byte[] GetCertificateDer()
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        return _certificate.RawData;
    }

    /// <summary>
    /// Returns the instance the session owns, not a copy. It is disposed with the session, so it
    /// must not be used after Dispose.
    /// </summary>
    public X509Certificate2 GetClientCertificate()
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        return _certificate;
    }

    /// <summary>
    /// The hash must already be computed with hashAlgorithm. Only the RSA key is used, so an ECDSA
    /// session always throws SigningFailed here.
    /// </summary>
    public byte[] SignRsa(byte[] hash, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding)
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        if (_rsa is null)
        {
            throw new SmartCardException(SmartCardErrorKind.SigningFailed, "Certificate key is not RSA.");
        }

        return _rsa.SignHash(hash, hashAlgorithm, padding);
    }

    public byte[] SignEcdsa(byte[] hash)
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        if (_ecdsa is null)
        {
            throw new SmartCardException(SmartCardErrorKind.SigningFailed, "Certificate key is not ECDSA.");
        }

        return _ecdsa.SignHash(hash);
    }

    /// <summary>
    /// An empty PIN, or a key that is neither RSACng nor ECDsaCng, leaves the key untouched.
    /// </summary>
    private static void TrySetPin(AsymmetricAlgorithm key, char[] pin)
    {
        if (pin is not { Length: > 0 })
        {
            return;
        }

        var cngKey = key switch
        {
            RSACng cng => cng.Key,
            ECDsaCng cng => cng.Key,
            _ => null
        };
        if (cngKey is null)
        {
            return;
        }

        byte[] utf16 = System.Text.Encoding.Unicode.GetBytes(pin); // no trailing NUL
        // The buffer is two bytes longer than the encoded PIN, so it ends in a UTF-16 NUL. For PIN
        // "1234" the 8 encoded bytes go into a 10-byte buffer whose last two bytes stay zero.
        var buffer = new byte[utf16.Length + sizeof(char)];
        utf16.CopyTo(buffer, 0);
        try
        {
            // Best effort: a rejected PIN property is ignored.
            cngKey.SetProperty(new CngProperty(PinProperty, buffer, CngPropertyOptions.None));
        }
        catch (CryptographicException)
        {
        }
        finally
        {
            // Both PIN copies are zeroed whether or not the property was accepted.
            Array.Clear(utf16);
            Array.Clear(buffer);
        }
    }

    public void Dispose()
    {
        // Repeated calls return here, so the keys and certificate are disposed only once.
        if (_disposed)
        {
            return;
        }

        _disposed = true;
        _rsa?.Dispose();
        _ecdsa?.Dispose();
        _certificate.Dispose();
    }
}
