/*
 * The Free edition's limits on signing sales for a TIN, decided from the year's turnover across
 * all PCs and the time since this PC last reached the licence server. Over the turnover cap, sales
 * are refused once the TIN has stayed over it for OverCapGrace; without contact, once
 * NoContactLimit has passed. Before either, the status warns and says when refusals begin. When
 * both apply the harder state wins, the turnover reason on a tie. Refunds, copies and training
 * invoices are never refused.
 */
namespace Daltedor.Licensing;

public enum FreeLimitState
{
    Ok,
    Warning,
    Blocked,
}

public enum FreeLimitReason
{
    None,
    Turnover,
    NoContact,
}

public sealed record FreeLimitStatus(FreeLimitState State, FreeLimitReason Reason, decimal Turnover, DateTime? BlockFromUtc)
{
    public static FreeLimitStatus Ok { get; } = new(FreeLimitState.Ok, FreeLimitReason.None, 0m, null);

    /// <summary>Whole days, rounded up, until refusals begin; null when none are coming.</summary>
    public int? DaysLeft(DateTime nowUtc) =>
        BlockFromUtc is { } blockFrom ? Math.Max(0, (int)Math.Ceiling((blockFrom - nowUtc).TotalDays)) : null;
}

public static class FreeEditionRules
{
    /// <summary>Yearly turnover per TIN, across all PCs, that the Free edition signs.</summary>
    public const decimal TurnoverCap = 100_000m;

    /// <summary>How long a TIN may stay over the cap before its sales are refused.</summary>
    public static readonly TimeSpan OverCapGrace = TimeSpan.FromDays(7);

    /// <summary>How long this PC may go without reaching the licence server.</summary>
    public static readonly TimeSpan NoContactLimit = TimeSpan.FromDays(30);

    /// <summary>How long before a no-contact block the warning starts.</summary>
    public static readonly TimeSpan NoContactWarning = TimeSpan.FromDays(7);

    // TaxCore's numbers for the invoice and transaction types (Daltedor.Core.Fiscalization).
    private const int Copy = 2;
    private const int Training = 3;
    private const int Sale = 0;

    public static FreeLimitStatus Evaluate(DateTime nowUtc, DateTime noContactSinceUtc, DateTime? overCapSinceUtc, decimal yearTurnover)
    {
        var turnover = FreeLimitStatus.Ok with { Turnover = yearTurnover };
        if (yearTurnover >= TurnoverCap)
        {
            var blockFrom = (overCapSinceUtc ?? nowUtc) + OverCapGrace;
            turnover = new(nowUtc >= blockFrom ? FreeLimitState.Blocked : FreeLimitState.Warning, FreeLimitReason.Turnover, yearTurnover, blockFrom);
        }
        var noContactBlock = noContactSinceUtc + NoContactLimit;
        if (nowUtc >= noContactBlock - NoContactWarning)
        {
            var noContact = new FreeLimitStatus(nowUtc >= noContactBlock ? FreeLimitState.Blocked : FreeLimitState.Warning,
                FreeLimitReason.NoContact, yearTurnover, noContactBlock);
            return noContact.State > turnover.State ? noContact : turnover;
        }
        return turnover;
    }

    /// <summary>
    /// True for the invoices a block refuses: sales, other than copies and training invoices.
    /// The types come as Daltedor.Core's enums and are read by their TaxCore numbers, since
    /// Daltedor.Core builds on this library.
    /// </summary>
    public static bool IsLimited<TInvoiceType, TTransactionType>(TInvoiceType invoiceType, TTransactionType transactionType)
        where TInvoiceType : struct, Enum
        where TTransactionType : struct, Enum
        => Convert.ToInt32(transactionType) == Sale && Convert.ToInt32(invoiceType) is not (Copy or Training);
}
