/*
 * Decodes a fixed-layout, big-endian reply into a SignInvoiceResult. Parse chooses the encrypted
 * block size from the reply length, reads the fields at fixed offsets, and copies the two trailing
 * blocks.
 */
using System.Buffers.Binary;
using System.Text;

namespace Daltedor.Core.Fiscalization;

public static class SignInvoiceResultParser
{
	private static readonly DateTime UnixEpoch = new(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static SignInvoiceResult Parse(byte[] response)
	{
		ArgumentNullException.ThrowIfNull(response);

		// Replies of 833 bytes or more (65+512+256) carry a 512-byte encrypted block, while
		// shorter ones need at least 577 bytes (65+256+256); any bytes past minSize are ignored.
		var innerDataSize = response.Length >= 833 ? 512 : 256;
		var innerDataEnd = 65 + innerDataSize;
		var minSize = innerDataEnd + 256;
		if (response.Length < minSize)
			throw new ArgumentException(
				$"Sign Invoice response too short ({response.Length} bytes).",
				nameof(response));

		var span = response.AsSpan();
		// The first 8 bytes hold milliseconds since the Unix epoch.
		var epochMs = (long)BinaryPrimitives.ReadUInt64BigEndian(span[..8]);
		var epoch = UnixEpoch.AddMilliseconds((double)epochMs);

		// Amount is a 7-byte integer scaled by 10000, so 1,250,000 becomes 125.0000.
		var result = new SignInvoiceResult
		{
			DaltedorDateTime = epoch,
			Tin = TrimAscii(span.Slice(8, 20)),
			BuyerId = TrimAscii(span.Slice(28, 20)),
			InvoiceType = (DaltedorInvoiceType)span[48],
			TransactionType = (DaltedorTransactionType)span[49],
			Amount = Read7ByteBigEndian(span.Slice(50, 7)) / 10000m,
			TransactionTypeCounter = BinaryPrimitives.ReadInt32BigEndian(span.Slice(57, 4)),
			TotalCounter = BinaryPrimitives.ReadInt32BigEndian(span.Slice(61, 4)),

			EncryptedInternalData = span.Slice(65, innerDataEnd - 65).ToArray(),
			Signature = span.Slice(innerDataEnd, minSize - innerDataEnd).ToArray(),
		};

		return result;
	}

	/// <summary>
	/// 7-byte BE unsigned → decimal.
	/// </summary>
	private static decimal Read7ByteBigEndian(ReadOnlySpan<byte> seven)
	{
		ulong v = 0;
		// Each byte shifts the value left by 8 bits, and all 7 bytes fit in a ulong.
		foreach (var b in seven)
			v = (v << 8) | b;
		return v;
	}

	/// <summary>
	/// Only leading NUL bytes are removed.
	/// </summary>
	private static string TrimAscii(ReadOnlySpan<byte> field) =>
		Encoding.ASCII.GetString(field).TrimStart('\0');
}
