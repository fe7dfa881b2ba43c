/*
 * Opens card signing sessions through a PKCS#11 module. OpenSession resolves and loads the module,
 * chooses a slot holding a token and logs in as the user. It then finds a private key, reads its
 * ID and type, finds the certificate with that ID and takes the key size from it. The loaded
 * library and open session are handed to Pkcs11Session, which owns them afterwards; on any failure
 * before that they are disposed here. Map turns PKCS#11 errors into SmartCardException, so callers
 * handle a single exception type.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using System.Security.Cryptography.X509Certificates;
using Daltedor.Configuration;

namespace Daltedor.SmartCard;

/// <summary>
/// PKCS#11 path: loads <c>opensc-pkcs11.dll</c>, logs in as the user, and locates the
/// card-resident signing key and its certificate.
/// </summary>
public sealed class Pkcs11KeyProvider : ISmartCardKeyProvider
{
    private readonly DaltedorOptions _options;
    private readonly ILogger<Pkcs11KeyProvider> _logger;

    public Pkcs11KeyProvider(IOptions<DaltedorOptions> options, ILogger<Pkcs11KeyProvider> logger)
    {
        _options = options.Value;
        _logger = logger;
    }

    public string Name => "PKCS#11 (OpenSC)";

    /// <summary>
    /// Only checks that the module file can be found; it does not load the module or look for a
    /// token.
    /// </summary>
    public bool IsAvailable() => OpenScModuleLocator.TryResolve(_options.Pkcs11ModulePath, out _);

    public ISmartCardSession OpenSession(char[] pin, string? readerName = null)
    {
        ArgumentNullException.ThrowIfNull(pin);
        string modulePath = OpenScModuleLocator.Resolve(_options.Pkcs11ModulePath);
        _logger.LogDebug("Loading PKCS#11 module: {Module}", modulePath);

        try
        {
            var factories = new Pkcs11InteropFactories();
            IPkcs11Library? library = factories.Pkcs11LibraryFactory.LoadPkcs11Library(
                factories, modulePath, AppType.MultiThreaded);
            try
            {
                List<ISlot> slots = library.GetSlotList(SlotsType.WithTokenPresent);
                if (slots.Count == 0)
                {
                    throw new SmartCardException(SmartCardErrorKind.NoCard, "No PKCS#11 token is present.");
                }

                // An explicit readerName takes precedence over the configured ReaderName.
                ISlot slot = SelectSlot(slots, readerName ?? _options.ReaderName);
                ISession? session = slot.OpenSession(SessionType.ReadOnly);
                try
                {
                    Login(session, pin);

                    IObjectHandle privateKey = FindPrivateKey(factories, session);
                    (byte[]? keyId, SmartCardKeyType keyType) = ReadKeyMetadata(factories, session, privateKey);
                    byte[] certificateDer = FindCertificate(factories, session, keyId);
                    int keySizeBits = GetKeySizeBits(certificateDer);

                    var result = new Pkcs11Session(
                        factories, library, session, privateKey, certificateDer, keyType, keySizeBits);
                    // Clearing these locals hands ownership to the new session, so the finally
                    // blocks below skip disposing them. Any throw before this point leaves them
                    // set, and they are disposed.
                    library = null;
                    session = null;
                    return result;
                }
                finally
                {
                    session?.Dispose();
                }
            }
            finally
            {
                library?.Dispose();
            }
        }
        catch (Pkcs11Exception ex)
        {
            // SmartCardException from the steps above, including those raised by Login and
            // ReadKeyMetadata, passes through unchanged; only a raw Pkcs11Exception is mapped
            // here.
            throw Map(ex);
        }
    }

    private static void Login(ISession session, char[] pin)
    {
        // The PIN is sent as UTF-8 bytes, and this copy is zeroed after the attempt whether or not
        // login succeeded.
        byte[] pinBytes = System.Text.Encoding.UTF8.GetBytes(pin);
        try
        {
            session.Login(CKU.CKU_USER, pinBytes);
        }
        catch (Pkcs11Exception ex)
        {
            throw Map(ex);
        }
        finally
        {
            Array.Clear(pinBytes);
        }
    }

    /// <summary>
    /// Matches the reader against each slot's description, trimmed and ignoring case, and skips
    /// slots whose info cannot be read. With no name, or no match (logged as a warning), the first
    /// slot with a token is used.
    /// </summary>
    private ISlot SelectSlot(List<ISlot> slots, string? readerName)
    {
        if (!string.IsNullOrWhiteSpace(readerName))
        {
            foreach (var slot in slots)
            {
                try
                {
                    if (string.Equals(
                        slot.GetSlotInfo().SlotDescription?.Trim(), readerName.Trim(), StringComparison.OrdinalIgnoreCase))
                    {
                        return slot;
                    }
                }
                catch (Pkcs11Exception ex)
                {
                    _logger.LogDebug(ex, "Failed to read slot info while matching reader {Reader}", readerName);
                }
            }

            _logger.LogWarning("Reader '{Reader}' not found among PKCS#11 slots; using the first token.", readerName);
        }

        return slots[0];
    }

    private static IObjectHandle FindPrivateKey(Pkcs11InteropFactories factories, ISession session)
    {
        var template = new List<IObjectAttribute>
        {
            factories.ObjectAttributeFactory.Create(CKA.CKA_CLASS, CKO.CKO_PRIVATE_KEY),
            factories.ObjectAttributeFactory.Create(CKA.CKA_SIGN, true)
        };

        // When several keys match, the first one returned by the token is used.
        List<IObjectHandle> objects = session.FindAllObjects(template);
        if (objects.Count == 0)
        {
            // Some cards omit CKA_SIGN on the discoverable object; retry on class alone.
            var fallback = new List<IObjectAttribute>
            {
                factories.ObjectAttributeFactory.Create(CKA.CKA_CLASS, CKO.CKO_PRIVATE_KEY)
            };
            objects = session.FindAllObjects(fallback);
        }

        if (objects.Count == 0)
        {
            throw new SmartCardException(SmartCardErrorKind.NoPrivateKey, "No signing private key found on the token.");
        }

        return objects[0];
    }

    private static (byte[]? KeyId, SmartCardKeyType KeyType) ReadKeyMetadata(
        Pkcs11InteropFactories factories, ISession session, IObjectHandle privateKey)
    {
        List<IObjectAttribute> attributes = session.GetAttributeValue(privateKey,
        [
            CKA.CKA_ID,
            CKA.CKA_KEY_TYPE
        ]);

        // Attribute results come back in request order, so index 0 is CKA_ID and index 1 is
        // CKA_KEY_TYPE.
        byte[] keyId = attributes[0].GetValueAsByteArray();
        ulong keyType = attributes[1].GetValueAsUlong();

        // Only RSA and EC keys are supported; any other key type aborts with NoPrivateKey.
        SmartCardKeyType type = keyType switch
        {
            (ulong)CKK.CKK_RSA => SmartCardKeyType.Rsa,
            (ulong)CKK.CKK_EC => SmartCardKeyType.Ecdsa,
            _ => throw new SmartCardException(
                SmartCardErrorKind.NoPrivateKey, $"Unsupported PKCS#11 key type: {keyType}.")
        };

        return (keyId, type);
    }

    /// <summary>
    /// Prefers the certificate whose CKA_ID equals the key's ID. If the ID is empty or no
    /// certificate matches, the first certificate on the token is returned instead.
    /// </summary>
    private static byte[] FindCertificate(Pkcs11InteropFactories factories, ISession session, byte[]? keyId)
    {
        if (keyId is { Length: > 0 })
        {
            var byKeyId = new List<IObjectAttribute>
            {
                factories.ObjectAttributeFactory.Create(CKA.CKA_CLASS, CKO.CKO_CERTIFICATE),
                factories.ObjectAttributeFactory.Create(CKA.CKA_ID, keyId)
            };
            List<IObjectHandle> matches = session.FindAllObjects(byKeyId);
            if (matches.Count > 0)
            {
                return session.GetAttributeValue(matches[0], [CKA.CKA_VALUE])[0].GetValueAsByteArray();
            }
        }

        var any = new List<IObjectAttribute>
        {
            factories.ObjectAttributeFactory.Create(CKA.CKA_CLASS, CKO.CKO_CERTIFICATE)
        };
        List<IObjectHandle> all = session.FindAllObjects(any);
        if (all.Count == 0)
        {
            throw new SmartCardException(SmartCardErrorKind.NoCertificate, "No certificate found on the token.");
        }

        return session.GetAttributeValue(all[0], [CKA.CKA_VALUE])[0].GetValueAsByteArray();
    }

    /// <summary>
    /// Reads the size from the certificate's public key. An RSA 2048 key gives 2048, a P-256 key
    /// gives 256, and any other key type gives 0.
    /// </summary>
    private static int GetKeySizeBits(byte[] certificateDer)
    {
        using var certificate = System.Security.Cryptography.X509Certificates.X509CertificateLoader.LoadCertificate(certificateDer);
        using var rsa = certificate.GetRSAPublicKey();
        if (rsa is not null)
        {
            return rsa.KeySize;
        }

        using var ecdsa = certificate.GetECDsaPublicKey();
        return ecdsa?.KeySize ?? 0;
    }

    /// <summary>
    /// A locked PIN maps to PinLocked, an incorrect or expired PIN maps to LoginFailed, and every
    /// other return value maps to Unknown with the code in the message. The original exception is
    /// kept as the inner exception.
    /// </summary>
    private static SmartCardException Map(Pkcs11Exception ex) => ex.RV switch
    {
        CKR.CKR_PIN_LOCKED => new SmartCardException(SmartCardErrorKind.PinLocked, "The card PIN is locked.", ex),
        CKR.CKR_PIN_INCORRECT => new SmartCardException(SmartCardErrorKind.LoginFailed, "Incorrect PIN.", ex),
        CKR.CKR_PIN_EXPIRED => new SmartCardException(SmartCardErrorKind.LoginFailed, "The card PIN has expired.", ex),
        _ => new SmartCardException(SmartCardErrorKind.Unknown, $"PKCS#11 error: {ex.RV}.", ex)
    };
}
