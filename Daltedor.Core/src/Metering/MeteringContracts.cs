/*
 * The turnover meter's contract and its LiteDB row: one per TIN and year, keyed "tin:year".
 * Effective is this device's net plus the other devices' net from the last sync.
 */
using Daltedor.Core.Fiscalization;

namespace Daltedor.Core.Metering;

public interface ITurnoverMeter
{
    void Record(string tin, decimal amount, DaltedorTransactionType transaction, DaltedorInvoiceType type, bool sandbox);
    decimal GetYearTurnover(string tin, int? year = null);
    double FractionUsed(string tin);
    bool IsOverCap(string tin);
    int? DequeueNotification(string tin);
    void EnsureTin(string tin);
    IReadOnlyList<TurnoverEntry> CurrentEntries();
    void ApplySync(TurnoverSyncResult result);
    DateTime? LastSyncUtc(string tin);
    DateTime NoContactSinceUtc(string tin);
    DateTime? TrackOverCapSince(string tin);
}

public sealed class TurnoverEntry
{
    public string Id { get; set; } = string.Empty;
    public string Tin { get; set; } = string.Empty;
    public int Year { get; set; }
    public decimal Sales { get; set; }
    public decimal Refunds { get; set; }
    public decimal Net { get; set; }
    public decimal OtherNet { get; set; }
    public decimal Effective => Net + OtherNet;
    public List<int> NotifiedThresholds { get; set; } = [];
    public DateTime? LastSyncUtc { get; set; }
    public DateTime? FirstSeenUtc { get; set; }
    public DateTime? OverCapSinceUtc { get; set; }
}
