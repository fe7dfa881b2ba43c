/*
 * Describes one invoice line by its label characters, total amount and quantity.
 */
namespace Daltedor.Core.Fiscalization;

public sealed record InvoiceLineItem
{
	public required IReadOnlyList<char> Labels { get; init; }
	public required decimal TotalAmount { get; init; }
	public required decimal Quantity { get; init; }
}
