/*
 * A card reply split into its data and the trailing status word; EnsureSuccess turns any status
 * other than 90 00 into a SecureElementException with the cashier text for that word.
 */
namespace Daltedor.SmartCard.SecureElement;

public sealed class ApduResponse
{
    public ApduResponse(byte[] data, ushort statusWord)
    {
        Data = data;
        StatusWord = statusWord;
    }

    public byte[] Data { get; }

    public ushort StatusWord { get; }

    public byte Sw1 => (byte)(StatusWord >> 8);

    public byte Sw2 => (byte)StatusWord;

    public static ApduResponse FromRaw(ReadOnlySpan<byte> raw)
    {
        if (raw.Length < 2) throw new SecureElementException(0, $"Card reply too short ({raw.Length} bytes).");
        return new ApduResponse(raw[..^2].ToArray(), (ushort)(raw[^2] << 8 | raw[^1]));
    }

    public ApduResponse EnsureSuccess(string operation)
        => StatusWord == 0x9000 ? this : throw SecureElementException.ForStatus(StatusWord, operation);
}
