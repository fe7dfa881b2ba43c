namespace Daltedor.Core.Fiscalization;

// The data encoded into the receipt QR code: the signed invoice fields plus the
// encrypted internal data and the signature.
public sealed record VerificationData
{
    public required string RequestedBy { get; init; }

    public required string SignedBy { get; init; }

    public required int TotalCounter { get; init; }

    public required int TransactionTypeCounter { get; init; }

    // The invoice total, encoded as an unsigned integer (10000 * Amount).
    public required decimal TotalAmount { get; init; }

    // Signing instant, encoded big-endian in Unix milliseconds.
    public required DateTime DaltedorDateTimeUtc { get; init; }

    public required DaltedorInvoiceType InvoiceType { get; init; }

    public required DaltedorTransactionType TransactionType { get; init; }

    // Appears as (byte)length + ASCII bytes, or a single 0x00 byte when empty.
    public string BuyerId { get; init; }

    public required byte[] EncryptedInternalData { get; init; }

    public required byte[] Signature { get; init; }
}
