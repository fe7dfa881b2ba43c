/*
 * Turns raw signed-invoice fields into display texts for the invoice strip, and holds plain
 * records and a selectable period card for the report screens. SignedInvoiceVm computes everything
 * from its constructor values, so each text is recomputed on every read.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Daltedor.App;

/// <summary>One invoice on the strip. Refund / proforma / copy / training /
/// advance are plainly distinguished by code tag and type label.</summary>
public sealed record SignedInvoiceVm(string Number, DateTime SignedAt, decimal Amount, string VerificationUrl,
                                     string Type = "Normal", string Transaction = "Sale",
                                     int ItemCount = 0, string? Reference = null)
{
    /// <summary>
    /// Refund means an exact, case-sensitive match on "Refund"; any other transaction counts as a
    /// sale.
    /// </summary>
    public bool IsRefund => Transaction == "Refund";
    /// <summary>Invoice-type code tag: N/P/C/T/A, followed by R for refunds or S for sales.</summary>
    public string Code => Type switch { "ProForma" => "P", "Copy" => "C", "Training" => "T",
                                        "Advance" => "A", _ => "N" } + (IsRefund ? "R" : "S");
    /// <summary>Key / sticker type word.</summary>
    public string TypeLabel => Type switch { "ProForma" => "Proforma", "Copy" => "Copy", "Training" => "Training",
                                             "Advance" => "Advance", _ => "Normal" }
        + (Type == "Copy" ? string.Empty : IsRefund ? " refund" : " sale");
    /// <summary>Visual tone: Refund, Proforma or the invoice type.</summary>
    public string Tone => IsRefund && Type is "Normal" or "Advance" ? "Refund"
        : Type == "ProForma" ? "Proforma" : Type;
    /// <summary>
    /// The split happens at the last dash, so "AB-12-57" gives prefix "AB-12-" and short number
    /// "57"; with no dash, or only a leading dash at index 0, the prefix is empty and the short
    /// number is the whole string.
    /// </summary>
    public string Prefix => Number.LastIndexOf('-') is > 0 and var i ? Number[..(i + 1)] : string.Empty;
    public string ShortNumber => Number.LastIndexOf('-') is > 0 and var i ? Number[(i + 1)..] : Number;
    public string TimeText => SignedAt.ToString("HH:mm");
    public string ItemsText => ItemCount > 0 ? ItemCount.ToString() : "—";
    /// <summary>
    /// The reference is cut the same way, so a Copy referencing "AB-12-57" reads "copy of #57".
    /// </summary>
    public string ReferenceText => !string.IsNullOrEmpty(Reference)
        ? (Type == "Copy" ? "copy of #" : IsRefund ? "refunds #" : "ref #")
          + (Reference.LastIndexOf('-') is > 0 and var i ? Reference[(i + 1)..] : Reference)
        : "—";
    /// <summary>
    /// "$" is a literal in this custom format and shows whatever the culture, while separators
    /// follow the current culture; a refund of 1234.5 reads "−$1,234.50" under en-US.
    /// </summary>
    public string TotalText => (IsRefund ? "−" : string.Empty) + Amount.ToString("$#,##0.00");
}

/// <summary>One figure on the left report rail ("QUANTITY OF GOODS" …).</summary>
public sealed record ReportStat(string Label, string Value, bool Negative = false);

/// <summary>One period card under the left report tab.</summary>
public sealed partial class ReportPeriodVm : ObservableObject
{
    public ReportPeriodVm(string label) => Label = label;
    public string Label { get; }
    /// <summary>
    /// The toolkit generates an IsSelected property that raises PropertyChanged, so the card's
    /// selection styling can bind to it.
    /// </summary>
    [ObservableProperty] private bool isSelected;
}

/// <summary>One low-count key row (review's PAYMENT block).</summary>
public sealed record CountTotalRow(string Name, int Count, decimal Total);
