/*
 * Groups the values printed on a receipt: numbering, counters, timestamp, total, a verification
 * link with its QR image in Base64, and the Base64 encrypted data and signature, all of them
 * required.
 */
namespace Daltedor.Core.Fiscalization;

public sealed record InvoiceReceipt
{
	public required string InvoiceNumber { get; init; }
	public required string InvoiceCounter { get; init; }
	public required string CounterExtension { get; init; }
	public required DateTime DaltedorDateTime { get; init; }
	public required decimal TotalAmount { get; init; }
	public required int TotalCounter { get; init; }
	public required int TransactionTypeCounter { get; init; }
	public required string VerificationUrl { get; init; }
	public required string VerificationQrCodeBase64 { get; init; }
	public required string EncryptedInternalDataBase64 { get; init; }
	public required string SignatureBase64 { get; init; }
}
