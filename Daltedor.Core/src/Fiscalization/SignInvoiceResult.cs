/*
 * Holds the fields decoded from a signing reply, and also exposes the encrypted block and the
 * signature as Base64 text that is recomputed on every read.
 */
namespace Daltedor.Core.Fiscalization;

public sealed record SignInvoiceResult
{
	/// <summary>
	/// These defaults keep the strings and arrays non-null, so the Base64 properties still work on
	/// a result built without parsing.
	/// </summary>
	public SignInvoiceResult()
	{
		Tin = string.Empty;
		BuyerId = string.Empty;
		EncryptedInternalData = [];
		Signature = [];
	}

	// parsed from response
	public DateTime DaltedorDateTime { get; init; }
	public string Tin { get; init; }
	public string BuyerId { get; init; }
	public DaltedorInvoiceType InvoiceType { get; init; }
	public DaltedorTransactionType TransactionType { get; init; }
	public decimal Amount { get; init; }
	public int TransactionTypeCounter { get; init; }
	public int TotalCounter { get; init; }
	public byte[] EncryptedInternalData { get; init; }
	public byte[] Signature { get; init; }

	// formatted
	public string EncryptedInternalDataBase64 => Convert.ToBase64String(EncryptedInternalData);
	public string SignatureBase64 => Convert.ToBase64String(Signature);
}
