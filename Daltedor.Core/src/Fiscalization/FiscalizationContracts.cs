/*
 * The invoice, transaction and tax-category types (their numbers are cast into the signed bytes,
 * the verification URL and the audit JSON) and the signing-pipeline contracts.
 */
using System.Security.Cryptography;
using Daltedor.SmartCard.SecureElement;

namespace Daltedor.Core.Fiscalization;

public enum DaltedorInvoiceType : byte
{
    Normal = 0,
    ProForma = 1,
    Copy = 2,
    Training = 3,
    Advance = 4,
}

public enum DaltedorTransactionType : byte
{
    Sale = 0,
    Refund = 1,
}

/// <summary>Type 2 is printed as an amount per quantity (journal, app).</summary>
public enum DaltedorCategoryType
{
    TaxOnNet = 0,
    TaxOnTotal = 1,
    AmountPerQuantity = 2,
}

public interface IFiscalizationService
{
    byte[] BuildSigningBytes(SignInvoiceRequest request);
    SignInvoiceResult SignInvoice(SignInvoiceRequest request, char[] pin, string uid, string? readerName = null);
    InvoiceReceipt Finalize(SignInvoiceRequest request, SignInvoiceResult result, string uid,
        string verificationUrlPrefix, string? cultureName = null);
}

/// <summary>The TaxCore public key the audit packages are encrypted with, read from the SE.</summary>
public interface ITaxCorePublicKeyProvider
{
    RSA EnsureLoaded(ISecureElementSession session, string uid);
    RSA? Current { get; }
}

/// <summary>Exports the TaxCore public key from the SE once per card and keeps it.</summary>
public sealed class TaxCorePublicKeyProvider : ITaxCorePublicKeyProvider
{
    private readonly object _gate = new();
    private string? _uid;
    private RSA? _key;

    public RSA? Current { get { lock (_gate) { return _key; } } }

    public RSA EnsureLoaded(ISecureElementSession session, string uid)
    {
        ArgumentNullException.ThrowIfNull(session);
        lock (_gate)
        {
            if (_key != null && string.Equals(_uid, uid, StringComparison.OrdinalIgnoreCase))
                return _key;
        }
        var rsa = RSA.Create();
        rsa.ImportSubjectPublicKeyInfo(session.ExportTaxCorePublicKey(), out _);
        lock (_gate)
        {
            _key = rsa;
            _uid = uid;
        }
        return rsa;
    }
}
