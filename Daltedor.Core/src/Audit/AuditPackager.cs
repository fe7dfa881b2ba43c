/*
 * Turns one signed invoice JSON into an audit package. The text is AES-CBC encrypted under a fresh
 * key and IV, and that key and IV are each RSA-encrypted with the tax authority's public key, so
 * only the holder of the private key can open the payload.
 */
using System.Security.Cryptography;
using System.Text;

namespace Daltedor.Core.Audit;

/// <summary>Builds a FRCS audit package: AES-256-CBC the invoice JSON under a fresh IV/key, then RSA-PKCS1 the metadata.</summary>
public static class AuditPackager
{
  /// <summary>Encrypts an invoice and key-wraps the metadata for transmission to FRCS.</summary>
  /// <param name="invoiceJson">The signed invoice JSON.</param>
  /// <param name="invoiceNumber">The parent invoice number this package accompanies.</param>
  /// <param name="taxCorePublicKey">FRCS's published RSA public key.</param>
  /// <returns>An <see cref="AuditPackageRequest"/> ready to POST to <c>api/v3/daltedor/audit</c>.</returns>
  public static AuditPackageRequest CreatePackage(string invoiceJson, string invoiceNumber, RSA taxCorePublicKey)
  {
    ArgumentNullException.ThrowIfNull(invoiceJson);
    ArgumentNullException.ThrowIfNull(taxCorePublicKey);

    // Disposal happens at method end, after the key and IV have been read for the RSA wrap below.
    using var aes = Aes.Create(); // AES, CBC, PKCS7, fresh IV+key per package.
    var payload = EncryptStringToBytes(invoiceJson, aes);
    return new AuditPackageRequest
    {
      // RSA_Encrypt(IV) and RSA_Encrypt(Key) — Pkcs1, no OAEP.
      IV = taxCorePublicKey.Encrypt(aes.IV, RSAEncryptionPadding.Pkcs1),
      Key = taxCorePublicKey.Encrypt(aes.Key, RSAEncryptionPadding.Pkcs1),
      Payload = payload,
      InvoiceNumber = invoiceNumber,
    };
  }

  /// <summary>AES-CBC/PKCS7 encryption using the supplied <paramref name="aes"/> (caller-owned key + IV).</summary>
  public static byte[] EncryptStringToBytes(string plainText, Aes aes)
  {
    // Set at the point of use so a provider default can never silently change the
    // mode/padding the wire format depends on.
    aes.Mode = CipherMode.CBC;
    aes.Padding = PaddingMode.PKCS7;

    using var ms = new MemoryStream();
    using (var encryptor = aes.CreateEncryptor(aes.Key, aes.IV))
    using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
    using (var sw = new StreamWriter(cs, new UTF8Encoding(false)))
    {
      // Closing the writer and the crypto stream at the end of this block flushes the final padded
      // block into ms.
      sw.Write(plainText);
    }
    // ToArray still works after the closed crypto stream has also closed ms.
    return ms.ToArray();
  }
}
