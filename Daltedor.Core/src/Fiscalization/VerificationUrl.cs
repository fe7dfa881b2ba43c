using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Daltedor.Core.Fiscalization;

// Serializes VerificationData into the QR-code URL payload:
//   · single-byte version 0x03
//   · RequestedBy and SignedBy in raw ASCII
//   · TotalCounter and TransactionTypeCounter as 4-byte little-endian
//   · TotalAmount (10000x, unsigned) as 8-byte little-endian
//   · DaltedorDateTime as 8-byte Unix milliseconds, big-endian
//   · a single InvoiceType byte and a single TransactionType byte
//   · buyer part: (byte)length + buyer ASCII, or a single 0x00 byte when no buyer id
//   · EncryptedInternalData and Signature at the end
// Build then appends the MD5 hash of the bytes built so far, so a scanner or the
// receiving system can detect tampering.
public static class VerificationUrl
{
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static byte[] Serialize(VerificationData d)
    {
        ArgumentNullException.ThrowIfNull(d);
        var data = new List<byte> { 0x03 };

        data.AddRange(Encoding.ASCII.GetBytes(d.RequestedBy));
        data.AddRange(Encoding.ASCII.GetBytes(d.SignedBy));

        data.AddRange(BitConverter.GetBytes(d.TotalCounter));
        data.AddRange(BitConverter.GetBytes(d.TransactionTypeCounter));
        data.AddRange(BitConverter.GetBytes((ulong)(d.TotalAmount * 10000)));
        data.AddRange(UnixMillisecondsBigEndian(d.DaltedorDateTimeUtc));

        data.Add((byte)d.InvoiceType);
        data.Add((byte)d.TransactionType);

        if (string.IsNullOrEmpty(d.BuyerId))
        {
            data.Add(0x00);
        }
        else
        {
            data.Add((byte)d.BuyerId.Length);                      // length prefix
            data.AddRange(Encoding.ASCII.GetBytes(d.BuyerId));
        }

        data.AddRange(d.EncryptedInternalData);
        data.AddRange(d.Signature);
        return data.ToArray();
    }

    // Full QR-code URL: the prefix followed by the URL-encoded base64 of the
    // serialized bytes and their MD5 hash.
    public static string Build(VerificationData d, string urlPrefix)
    {
        var verificationData = Serialize(d).ToList();
        // HashData hashes the byte array in one shot — no stream needed.
        verificationData.AddRange(MD5.HashData(verificationData.ToArray()));
        return urlPrefix + WebUtility.UrlEncode(Convert.ToBase64String(verificationData.ToArray()));
    }

    private static byte[] UnixMillisecondsBigEndian(DateTime utc)
    {
        byte[] bytes = BitConverter.GetBytes((ulong)(utc.ToUniversalTime() - UnixEpoch).TotalMilliseconds);
        Array.Reverse(bytes);                                      // little-endian to big-endian
        return bytes;
    }
}
