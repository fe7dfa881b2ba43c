/*
 * CRC-32/ISO-HDLC (the common CRC-32) of APDU command data, from System.IO.Hashing.
 */
using System.IO.Hashing;

namespace Daltedor.SmartCard.SecureElement;

public static class Crc32IsoHdlc
{
    /// <summary>The 4-byte CRC trailer as System.IO.Hashing writes it.</summary>
    public static byte[] ComputeBytes(ReadOnlySpan<byte> data) => Crc32.Hash(data);
}
