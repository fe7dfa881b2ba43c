/*
 * Decodes a secure element's amount status reply into two unsigned big-endian counters and exposes
 * each as a decimal divided by 10 000.
 */
using System.Buffers.Binary;

namespace Daltedor.SmartCard.SecureElement;

/// <summary>
/// Response of GET AMOUNT STATUS: V = 14 or 16 bytes of big-endian binary,
/// SaleRefund(7) + Limit(7) or SaleRefund(8) + Limit(8).
/// </summary>
/// <param name="SaleRefundRaw">Raw sales+refunds amount (×10 000).</param>
/// <param name="LimitRaw">Raw sales+refunds limit (×10 000).</param>
public sealed record AmountStatus(ulong SaleRefundRaw, ulong LimitRaw)
{
    /// <summary>
    /// A raw value of 12345 gives 1.2345.
    /// </summary>
    public decimal SaleRefund => SaleRefundRaw / 10_000m;
    public decimal Limit => LimitRaw / 10_000m;

    public static AmountStatus Parse(ReadOnlySpan<byte> data)
    {
        // Replies of 16 or more bytes hold two 8-byte fields, and replies of 14 or 15 bytes hold
        // two 7-byte fields; trailing bytes are ignored, so a 15-byte reply reads bytes 0–6 and
        // 7–13.
        int width = data.Length >= 16 ? 8 : data.Length >= 14 ? 7 : throw new ArgumentException("Amount Status response must be at least 14 bytes.", nameof(data));
        return new AmountStatus(ReadUIntBigEndian(data[..width]), ReadUIntBigEndian(data[width..(2 * width)]));
    }

    private static ulong ReadUIntBigEndian(ReadOnlySpan<byte> bytes)
    {
        ulong value = 0;
        // Each byte shifts into the low end, so bytes 01 02 give 258; eight bytes fill the ulong
        // exactly.
        foreach (byte b in bytes) value = (value << 8) | b;
        return value;
    }
}
