/*
 * Holds everything the journal text needs in one object: seller identity, buyer and POS
 * references, types, items, payments, the receipt total, tax lines and DALTEDOR counters.
 * JournalModelFactory fills it from a POS request and an DALTEDOR receipt, and JournalGenerator reads
 * it without modifying it. Empty seller strings still print as blank header lines. Culture
 * controls number formatting and is excluded from JSON.
 */
using Daltedor.Core.Fiscalization;
using System.Globalization;
using System.Linq;
using System.Text.Json.Serialization;

namespace Daltedor.Core.Journal;

/// <summary>
/// Data model consumed by <see cref="JournalGenerator"/>.
/// Use <see cref="JournalModelFactory"/> to build from a POS request.
/// </summary>
public sealed class JournalModel
{
    /// <summary>
    /// When false, non-fiscal banners replace the fiscal header and footer, and an extra warning
    /// line follows the payments.
    /// </summary>
    public bool IsFiscalInvoice { get; set; }

    public string Tin { get; set; } = string.Empty;

    public string BusinessName { get; set; } = string.Empty;

    public string LocationName { get; set; } = string.Empty;

    public string Address { get; set; } = string.Empty;

    public string District { get; set; } = string.Empty;

    public string? Cashier { get; set; }

    public string? BuyerId { get; set; }

    public string? BuyerCostCenterId { get; set; }

    public string? PosNumber { get; set; }

    /// <summary>
    /// Printed with invariant formatting; the value is used as given, with no time-zone conversion.
    /// </summary>
    public DateTime? PosDateTime { get; set; }

    public string? ReferentDocumentNumber { get; set; }

    public DateTime? ReferentDocumentDateTime { get; set; }

    public DaltedorInvoiceType InvoiceType { get; set; }

    public DaltedorTransactionType TransactionType { get; set; }

    /// <summary>
    /// A unit price on any one item switches the whole item table to the layout with a price
    /// column.
    /// </summary>
    public IReadOnlyList<JournalItem> Items { get; set; } = Array.Empty<JournalItem>();

    public IReadOnlyList<JournalPayment> Payments { get; set; } = Array.Empty<JournalPayment>();

    /// <summary>
    /// Printed after rounding, without the sign flip that refunds apply to item totals.
    /// </summary>
    public decimal TotalAmount { get; set; }

    public IReadOnlyList<JournalTaxItem> TaxItems { get; set; } = Array.Empty<JournalTaxItem>();

    /// <summary>
    /// Expected in UTC; the generator converts it with ToLocalTime before printing.
    /// </summary>
    public DateTime DaltedorDateTimeUtc { get; set; }

    public string InvoiceNumber { get; set; } = string.Empty;

    public string InvoiceCounter { get; set; } = string.Empty;

    public string Currency { get; set; } = string.Empty;

    [JsonIgnore]
    public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;
}

public sealed class JournalItem
{
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Each label char appears in parentheses after the item name, separated by ", ".
    /// </summary>
    public IReadOnlyList<char> Labels { get; set; } = Array.Empty<char>();

    public decimal? UnitPrice { get; set; }

    public decimal Quantity { get; set; }

    public decimal TotalAmount { get; set; }
}

public sealed class JournalPayment
{
    public Reports.DaltedorPaymentType PaymentType { get; set; }

    public decimal Amount { get; set; }
}

public sealed class JournalTaxItem
{
    public char Label { get; set; }

    public string CategoryName { get; set; } = string.Empty;

    public decimal Rate { get; set; }

    /// <summary>
    /// The value 2 prints the rate with the currency suffix; any other value prints a percent sign.
    /// </summary>
    public int CategoryType { get; set; }

    public decimal Amount { get; set; }
}
