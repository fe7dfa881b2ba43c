/*
 * Decodes the certificate-parameter reply into an ASCII identifier and a validity window.
 */
using System.Buffers.Binary;
using System.Text;

namespace Daltedor.SmartCard.SecureElement;

/// <summary>
/// Certificate parameters reported by the SE applet's GET CERTPARAMS command.</summary>
public sealed record CertParams(
    string Uid,
    DateTimeOffset NotBefore,
    DateTimeOffset NotAfter)
{
    /// <summary>解析 <c>GET CERTPARAMS</c> 响应体（24 字节：8B ASCII UID + 8B
    /// 大端 notBefore_ms + 8B 大端 notAfter_ms）。</summary>
    public static CertParams Parse(ReadOnlySpan<byte> twentyFourBytes)
    {
        // Shorter replies throw; longer ones are accepted and bytes past the 24th are ignored.
        if (twentyFourBytes.Length < 24) throw new ArgumentException("CertParams response must be 24 bytes.", nameof(twentyFourBytes));
        // Encoding.ASCII turns any byte above 0x7F into '?', and zero bytes stay in the string as
        // '\0' characters.
        var uid = Encoding.ASCII.GetString(twentyFourBytes[..8]);
        // Both times are signed big-endian millisecond counts since the Unix epoch;
        // FromUnixTimeMilliseconds returns them at UTC offset and throws
        // ArgumentOutOfRangeException for values outside its range.
        var notBeforeMs = BinaryPrimitives.ReadInt64BigEndian(twentyFourBytes.Slice(8, 8));
        var notAfterMs = BinaryPrimitives.ReadInt64BigEndian(twentyFourBytes.Slice(16, 8));
        return new CertParams(uid, DateTimeOffset.FromUnixTimeMilliseconds(notBeforeMs), DateTimeOffset.FromUnixTimeMilliseconds(notAfterMs));
    }
}
