/*
 * Carries the input for signing one invoice. TaxItems starts as an empty collection, while BuyerId
 * has no default and stays null unless set.
 */
namespace Daltedor.Core.Fiscalization;

public sealed record SignInvoiceRequest
{
	public SignInvoiceRequest() => TaxItems = [];

	public required DateTime DaltedorDateTimeUtc { get; init; }

	public required string Tin { get; init; }

	public string BuyerId { get; init; }

	public required DaltedorInvoiceType InvoiceType { get; init; }
	public required DaltedorTransactionType TransactionType { get; init; }

	public required decimal TotalAmount { get; init; }

	public IReadOnlyList<InvoiceTaxItem> TaxItems { get; init; }
}
