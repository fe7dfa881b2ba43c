/*
 * A major.minor.patch value parsed from the applet's GET VERSION reply, with an ordering that
 * compares major, then minor, then patch, so feature checks can be written as version comparisons.
 */
using System.Buffers.Binary;

namespace Daltedor.SmartCard.SecureElement;

/// <summary>
/// 三段版本号的值类型，解析自 SE 小程序的 GET VERSION 响应
/// （SE 小程序版本 主版本.次版本.补丁）。
/// </summary>
public readonly record struct SeVersion(int Major, int Minor, int Patch)
    : IComparable<SeVersion>
{
    /// <summary>3.2.5 及更高版本在 APDU 中携带 4 字节尾部 CRC32。</summary>
    public bool SupportsCrc => this >= new SeVersion(3, 2, 5);

    /// <summary>
    /// From 3.2.2 on the PIN digits are sent as ASCII; below that, including the default 0.0.0,
    /// they are sent as plain digit values.
    /// </summary>
    public bool UsesAsciiHexPin => this >= new SeVersion(3, 2, 2);

    /// <summary>解析 SE 小程序的 GET VERSION 响应（12 字节）。
    /// 载荷不足 12 字节时抛出 <see cref="ArgumentException"/>。</summary>
    public static SeVersion Parse(ReadOnlySpan<byte> twelveBytes)
    {
        // Only a minimum length is enforced; any bytes after the twelfth are ignored.
        if (twelveBytes.Length < 12)
            throw new ArgumentException("SE version response must be 12 bytes.", nameof(twelveBytes));
        // For example, bytes 00 00 00 03, 00 00 00 02 and 00 00 00 05 parse to 3.2.5, the first
        // version for which SupportsCrc is true.
        return new SeVersion(
            (int)BinaryPrimitives.ReadUInt32BigEndian(twelveBytes[..4]),
            (int)BinaryPrimitives.ReadUInt32BigEndian(twelveBytes.Slice(4, 4)),
            (int)BinaryPrimitives.ReadUInt32BigEndian(twelveBytes.Slice(8, 4)));
    }

    public int CompareTo(SeVersion other)
    {
        // Order is numeric, not textual: comparing 3.10.0 with 3.2.9, the majors tie and minor 10
        // beats 2, so 3.10.0 is newer.
        var c1 = Major.CompareTo(other.Major);
        if (c1 != 0) return c1;
        var c2 = Minor.CompareTo(other.Minor);
        return c2 != 0 ? c2 : Patch.CompareTo(other.Patch);
    }

    public static bool operator <(SeVersion a, SeVersion b) => a.CompareTo(b) < 0;

    public static bool operator >(SeVersion a, SeVersion b) => a.CompareTo(b) > 0;

    public static bool operator <=(SeVersion a, SeVersion b) => a.CompareTo(b) <= 0;

    public static bool operator >=(SeVersion a, SeVersion b) => a.CompareTo(b) >= 0;

    // 合成的 record ToString 会打印所有成员；日志只需 "3.2.8"，全零时为 "legacy"。
    public override string ToString() => Major == 0 && Minor == 0 && Patch == 0
        ? "legacy"
        : $"{Major}.{Minor}.{Patch}";
}
