/*
 * Stand-in for the tax authority's keys: the TaxCore PKI root (the test CA, stubs/certs/ca.pem) that
 * issues card certificates, and the TaxCore RSA key (stubs/certs/taxcore.key) whose public half the
 * card holds. Audit packages are opened with it and proofs of audit are signed with it.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace TaxCoreServer;

public sealed class TaxCoreKeys
{
    private readonly RSA _taxCoreKey = RSA.Create();

    public TaxCoreKeys(string caCertificatePath, string taxCoreKeyPath)
    {
        CaCertificate = X509Certificate2.CreateFromPem(File.ReadAllText(caCertificatePath));
        _taxCoreKey.ImportFromPem(File.ReadAllText(taxCoreKeyPath));
    }

    public X509Certificate2 CaCertificate { get; }

    /// <summary>True when the certificate chains to the test CA alone (no revocation data here).</summary>
    public bool ChainsToCa(X509Certificate2 certificate)
    {
        using var chain = new X509Chain();
        chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
        chain.ChainPolicy.CustomTrustStore.Add(CaCertificate);
        chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
        return chain.Build(certificate);
    }

    /// <summary>The card UID: the subject's serialNumber (2.5.4.5), as in a TaxCore card certificate.</summary>
    public static string? UidOf(X509Certificate2 certificate) =>
        certificate.SubjectName.EnumerateRelativeDistinguishedNames()
            .Where(rdn => rdn.GetSingleElementType().Value == "2.5.4.5")
            .Select(rdn => rdn.GetSingleElementValue())
            .FirstOrDefault(value => !string.IsNullOrWhiteSpace(value));

    /// <summary>
    /// Opens an audit package as Daltedor.Core AuditPackager builds it: key and IV RSA-PKCS#1 encrypted under
    /// the TaxCore public key, the invoice JSON AES-CBC/PKCS7 under them.
    /// </summary>
    public string DecryptPackage(AuditPackage package)
    {
        using var aes = Aes.Create();
        aes.Key = _taxCoreKey.Decrypt(package.Key, RSAEncryptionPadding.Pkcs1);
        aes.IV = _taxCoreKey.Decrypt(package.IV, RSAEncryptionPadding.Pkcs1);
        return System.Text.Encoding.UTF8.GetString(aes.DecryptCbc(package.Payload, aes.IV, PaddingMode.PKCS7));
    }

    /// <summary>
    /// The proof of audit for a card's Start Audit answer: that answer is one RSA-OAEP-SHA256 block
    /// under the TaxCore public key (the card's audit record); the proof is the RSA PKCS#1 v1.5
    /// SHA-256 signature (256 bytes) over the decrypted record, which the card checks with the
    /// TaxCore public key in END AUDIT.
    /// </summary>
    public byte[] ProofOfAudit(byte[] auditRequest)
    {
        var plain = _taxCoreKey.Decrypt(auditRequest, RSAEncryptionPadding.OaepSHA256);
        return _taxCoreKey.SignData(plain, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    }
}
