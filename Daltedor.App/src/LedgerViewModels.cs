/*
 * Rows and pills of the invoice ledger and the audit history: a filter pill pairing a label with a
 * test over a signed invoice, a day group of the ledger, and one audit event line.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Daltedor.App;

/// <summary>One filter pill over the ledger; Count is the number of invoices it matches.</summary>
public sealed partial class InvoiceFilterVm : ObservableObject
{
    public InvoiceFilterVm(string label, Func<SignedInvoiceVm, bool> match)
    {
        Label = label;
        Match = match;
    }

    public string Label { get; }
    public Func<SignedInvoiceVm, bool> Match { get; }
    [ObservableProperty] private bool isSelected;
    [ObservableProperty] private int count;
}

/// <summary>One day of the ledger: its header, its totals line and its invoices on this page.</summary>
public sealed record InvoiceDayVm(string Title, string Subtitle, List<SignedInvoiceVm> Invoices);

/// <summary>One line of the audit history (local time, event kind, message).</summary>
public sealed record AuditEventVm(string Time, string Kind, string Message)
{
    public static AuditEventVm From(string time, string? kind, string? message) =>
        new(time, kind ?? string.Empty, message ?? string.Empty);
}
