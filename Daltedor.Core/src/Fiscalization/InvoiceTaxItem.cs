namespace Daltedor.Core.Fiscalization;

/// <summary>
/// Immutable tax item within an invoice, as part of the signed bytes.
/// </summary>
/// <param name="CategoryOrderId">The VAT category the TCR requires for this tax item.</param>
/// <param name="Amount">The total amount for the category; must be non-negative.</param>
public sealed record InvoiceTaxItem(int CategoryOrderId, decimal Amount);
