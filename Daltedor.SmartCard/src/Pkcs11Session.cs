/*
 * The PKCS#11 card session that Pkcs11KeyProvider hands out: it owns the loaded module and the
 * logged-in session, signs caller-computed hashes with the token's private key (CKM_RSA_PKCS over
 * the DigestInfo, CKM_RSA_PKCS_PSS, or CKM_ECDSA) and logs out and unloads on Dispose.
 */
using System.Security.Cryptography;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;

namespace Daltedor.SmartCard;

/// <summary>
/// Every public member except Dispose throws ObjectDisposedException once the session has been
/// disposed.
/// </summary>
internal sealed class Pkcs11Session : ISmartCardSession
{
    private readonly Pkcs11InteropFactories _factories;
    private readonly IPkcs11Library _library;
    private readonly ISession _session;
    private readonly IObjectHandle _privateKey;
    private readonly byte[] _certificateDer;
    /// <summary>
    /// Set at the start of Dispose, so a second Dispose returns at once even if the first one threw
    /// part-way.
    /// </summary>
    private bool _disposed;

    public Pkcs11Session(
        Pkcs11InteropFactories factories,
        IPkcs11Library library,
        ISession session,
        IObjectHandle privateKey,
        byte[] certificateDer,
        SmartCardKeyType keyType,
        int keySizeBits)
    {
        _factories = factories;
        _library = library;
        _session = session;
        _privateKey = privateKey;
        _certificateDer = certificateDer;
        KeyType = keyType;
        KeySizeBits = keySizeBits;
    }

    public SmartCardKeyType KeyType { get; }

    public int KeySizeBits { get; }

    public byte[] GetCertificateDer()
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        // Returns a copy, so a caller that changes the array cannot alter the certificate that
        // later calls return.
        return (byte[])_certificateDer.Clone();
    }

    public byte[] SignRsa(byte[] hash, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding)
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        if (KeyType != SmartCardKeyType.Rsa)
        {
            throw new SmartCardException(SmartCardErrorKind.SigningFailed, "Token key is not RSA.");
        }

        (CKM hashMechanism, CKG mgf, byte[] digestInfoPrefix) = hashAlgorithm.Name switch
        {
            "SHA1" => (CKM.CKM_SHA_1, CKG.CKG_MGF1_SHA1, Convert.FromHexString("3021300906052B0E03021A05000414")),
            "SHA256" => (CKM.CKM_SHA256, CKG.CKG_MGF1_SHA256, Convert.FromHexString("3031300D060960864801650304020105000420")),
            "SHA384" => (CKM.CKM_SHA384, CKG.CKG_MGF1_SHA384, Convert.FromHexString("3041300D060960864801650304020205000430")),
            "SHA512" => (CKM.CKM_SHA512, CKG.CKG_MGF1_SHA512, Convert.FromHexString("3051300D060960864801650304020305000440")),
            _ => throw new SmartCardException(SmartCardErrorKind.SigningFailed, $"Unsupported hash algorithm {hashAlgorithm.Name}."),
        };

        if (padding == RSASignaturePadding.Pss)
        {
            // For PSS the raw hash is passed, and the token applies the encoding with the same
            // hash for MGF1 and a salt as long as the hash, for example 32 bytes for SHA-256.
            var pss = _factories.MechanismParamsFactory.CreateCkRsaPkcsPssParams(
                (ulong)hashMechanism, (ulong)mgf, (ulong)hash.Length);
            return Sign(_factories.MechanismFactory.Create(CKM.CKM_RSA_PKCS_PSS, pss), hash);
        }

        // CKM_RSA_PKCS only pads, so the DigestInfo prefix for the named hash is prepended here: a
        // 32-byte SHA-256 hash with its 19-byte prefix makes 51 bytes to sign. The mgf value goes
        // unused on this path.
        return Sign(_factories.MechanismFactory.Create(CKM.CKM_RSA_PKCS), [.. digestInfoPrefix, .. hash]);
    }

    public byte[] SignEcdsa(byte[] hash)
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        if (KeyType != SmartCardKeyType.Ecdsa)
        {
            throw new SmartCardException(SmartCardErrorKind.SigningFailed, "Token key is not ECDSA.");
        }

        // CKM_ECDSA returns r || s, the same form as ECDsa.SignHash.
        return Sign(_factories.MechanismFactory.Create(CKM.CKM_ECDSA), hash);
    }

    /// <summary>
    /// Only Pkcs11Exception is translated into a SigningFailed SmartCardException that carries the
    /// return value; any other exception propagates unchanged.
    /// </summary>
    private byte[] Sign(IMechanism mechanism, byte[] data)
    {
        try
        {
            return _session.Sign(mechanism, _privateKey, data);
        }
        catch (Pkcs11Exception ex)
        {
            throw new SmartCardException(SmartCardErrorKind.SigningFailed, $"PKCS#11 signing failed: {ex.RV}.", ex);
        }
    }

    /// <summary>
    /// Tears down in the order logout, session, then library, so the module is unloaded only after
    /// its session handle is closed. A Pkcs11Exception from Logout is swallowed so the handles are
    /// still released.
    /// </summary>
    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }

        _disposed = true;
        try { _session.Logout(); } catch (Pkcs11Exception) { /* already logged out */ }
        _session.Dispose();
        _library.Dispose();
    }
}
