/*
 * Plain property bags for report totals: one total per payment type, one per tax label, and per
 * item line the name, GTIN, unit price, quantity and total.
 */
using Daltedor.Core.Fiscalization;

namespace Daltedor.Core.Reports;

/// <summary>
/// DTO for payment report generation.
/// </summary>
public sealed class PaymentTypeDto
{
    public DaltedorPaymentType Name { get; set; }
    public decimal Total { get; set; }
}

/// <summary>
/// DTO for tax amount reports.
/// </summary>
public sealed class TaxAmountDto
{
    /// <summary>
    /// Each tax category is identified by a single character.
    /// </summary>
    public char Label { get; set; }
    public decimal Total { get; set; }
}

/// <summary>
/// DTO for items in X/Z reports.
/// </summary>
public sealed class ItemDto
{
    public string? Name { get; set; }
    public string? Gtin { get; set; }
    public decimal UnitPrice { get; set; }
    public decimal Quantity { get; set; }
    /// <summary>
    /// Total is set independently and is not derived from UnitPrice and Quantity here.
    /// </summary>
    public decimal Total { get; set; }
}
