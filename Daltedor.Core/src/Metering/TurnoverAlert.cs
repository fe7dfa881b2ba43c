/*
 * Keeps one LiteDB row per TIN and year, keyed "tin:year". Recorded invoices add to that row's
 * sales or refunds, and sync results are merged into it. A single lock guards every
 * read-modify-write step. Reads compare the row's Effective figure with the fixed cap to give a
 * used fraction, an over-cap flag and threshold notifications, and each threshold is handed out
 * only once because the row remembers it. The class also stamps and clears times for first sight,
 * last sync and the start of an over-cap run. Every read passes through Normalize, so stored times
 * come back as UTC and net-only rows gain a sales figure.
 */
using LiteDB;
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Storage;
using Daltedor.Core.Time;

namespace Daltedor.Core.Metering;

/// <summary>
/// Turnover figures for a TIN and tax year as returned by a sync.
/// </summary>
public sealed record TurnoverSyncResult(
    string Tin,
    int Year,
    decimal DeviceSales,
    decimal DeviceRefunds,
    decimal TotalNet);

/// <summary>
/// Per-TIN, per-year turnover ledger held in LiteDB, measured against the annual cap.
/// </summary>
public sealed class TurnoverMeter : ITurnoverMeter
{
    /// <summary>
    /// Percentages and over-cap checks are measured against this value, so an Effective figure of
    /// 50,000 is 50 %.
    /// </summary>
    public const decimal AnnualCap = 100_000m;

    /// <summary>
    /// Must stay in ascending order, because DequeueNotification keeps the last match as the
    /// highest threshold due.
    /// </summary>
    private static readonly int[] Thresholds = [50, 75, 90, 100];

    private readonly DaltedorDatabase _database;
    private readonly IDaltedorClock? _clock;
    /// <summary>
    /// Without this lock, two concurrent calls could read the same totals, and one of them would
    /// overwrite the other's amount.
    /// </summary>
    private readonly object _gate = new();

    public TurnoverMeter(DaltedorDatabase database, IDaltedorClock? clock = null)
    {
        _database = database;
        _clock = clock;
    }

    /// <summary>
    /// Rows carry an explicit Id built by Key, so each TIN and year maps to exactly one document.
    /// </summary>
    private ILiteCollection<TurnoverEntry> Entries =>
        _database.Db.GetCollection<TurnoverEntry>("turnover", BsonAutoId.ObjectId);

    /// <summary>
    /// Refunds are added to Refunds and any other transaction to Sales. Net is then recomputed and
    /// floored at zero: sales of 100 and refunds of 150 give a net of 0, while both totals keep
    /// their full values.
    /// </summary>
    public void Record(string tin, decimal amount, DaltedorTransactionType transaction, DaltedorInvoiceType type, bool sandbox)
    {
        // Only normal and advance invoices count towards turnover.
        if (sandbox
            || string.IsNullOrWhiteSpace(tin)
            || type is not (DaltedorInvoiceType.Normal or DaltedorInvoiceType.Advance))
        {
            return;
        }

        lock (_gate)
        {
            // With no row for the current year, a fresh one is built here and only comes into
            // being through the Upsert below.
            var entry = GetOrNew(tin);
            if (transaction == DaltedorTransactionType.Refund)
            {
                entry.Refunds += amount;
            }
            else
            {
                entry.Sales += amount;
            }

            entry.Net = Math.Max(decimal.Zero, entry.Sales - entry.Refunds);
            Entries.Upsert(entry);
        }
    }

    public decimal GetYearTurnover(string tin, int? year = null)
    {
        // A missing row counts as zero. A null year means the current year, which Get fills in.
        return Get(tin, year)?.Effective ?? decimal.Zero;
    }

    public double FractionUsed(string tin)
    {
        // Capped at 1, so turnover beyond the cap still reads as fully used. An Effective figure
        // of 25,000 gives 0.25.
        return Math.Min(1d, (double)(GetYearTurnover(tin) / AnnualCap));
    }

    public bool IsOverCap(string tin)
    {
        return GetYearTurnover(tin) >= AnnualCap;
    }

    /// <summary>
    /// Marks every threshold the TIN has newly reached as notified and returns
    /// the highest of them, or <c>null</c> when none is due.
    /// </summary>
    public int? DequeueNotification(string tin)
    {
        lock (_gate)
        {
            var entry = Get(tin);
            if (entry is null)
            {
                return null;
            }

            // The percentage is truncated, not rounded: 74,999 gives 74, so the 75 threshold is
            // not reached yet.
            var percent = (int)(entry.Effective / AnnualCap * 100m);
            int? due = null;
            foreach (var threshold in Thresholds)
            {
                // Every passed threshold that has not been notified is marked in one call. A jump
                // from 40 % to 92 % records 50, 75 and 90 but returns only 90.
                if (percent >= threshold && !entry.NotifiedThresholds.Contains(threshold))
                {
                    entry.NotifiedThresholds.Add(threshold);
                    due = threshold;
                }
            }

            // The row is written only when a threshold was newly marked.
            if (due.HasValue)
            {
                Entries.Upsert(entry);
            }

            return due;
        }
    }

    public void EnsureTin(string tin)
    {
        if (string.IsNullOrWhiteSpace(tin))
        {
            return;
        }

        lock (_gate)
        {
            // An existing row is left as it is, so its totals and FirstSeenUtc survive.
            if (Get(tin) is null)
            {
                Entries.Upsert(GetOrNew(tin));
            }
        }
    }

    public IReadOnlyList<TurnoverEntry> CurrentEntries()
    {
        // Only rows for the current UTC year are listed. They are normalized in memory, not
        // rewritten.
        var year = UtcNow.Year;
        return Entries.FindAll()
            .Where(e => e.Year == year)
            .Select(Normalize)
            .ToList();
    }

    public void ApplySync(TurnoverSyncResult result)
    {
        lock (_gate)
        {
            var entry = Get(result.Tin, result.Year) ?? new TurnoverEntry
            {
                Id = Key(result.Tin, result.Year),
                Tin = result.Tin,
                Year = result.Year,
            };

            // Taking the larger of the stored and synced totals means a sync never lowers local
            // counts: local sales of 1,200 against synced sales of 1,000 stay 1,200.
            entry.Sales = Math.Max(entry.Sales, result.DeviceSales);
            entry.Refunds = Math.Max(entry.Refunds, result.DeviceRefunds);
            entry.Net = Math.Max(decimal.Zero, entry.Sales - entry.Refunds);

            // Whatever the sync reports beyond this device's own net is turnover from elsewhere.
            var deviceNet = Math.Max(decimal.Zero, result.DeviceSales - result.DeviceRefunds);
            // OtherNet is replaced on each sync, not added to. A TotalNet of 5,000 with device
            // sales of 1,200 and refunds of 200 gives 5,000 − 1,000 = 4,000.
            entry.OtherNet = Math.Max(decimal.Zero, result.TotalNet - deviceNet);
            entry.LastSyncUtc = UtcNow;
            Entries.Upsert(entry);
        }
    }

    public DateTime? LastSyncUtc(string tin)
    {
        return Get(tin)?.LastSyncUtc;
    }

    /// <summary>
    /// Returns the last sync time, or else the time the row was first seen, storing the current
    /// time when FirstSeenUtc is empty. With no row at all, it returns the current time and stores
    /// nothing.
    /// </summary>
    public DateTime NoContactSinceUtc(string tin)
    {
        lock (_gate)
        {
            var entry = Get(tin);
            if (entry is null)
            {
                return UtcNow;
            }

            if (entry.LastSyncUtc is { } lastSync)
            {
                return lastSync;
            }

            if (!entry.FirstSeenUtc.HasValue)
            {
                entry.FirstSeenUtc = NowMs();
                Entries.Upsert(entry);
            }

            return entry.FirstSeenUtc.Value;
        }
    }

    public DateTime? TrackOverCapSince(string tin)
    {
        lock (_gate)
        {
            var entry = Get(tin);
            if (entry is null)
            {
                return null;
            }

            // The timestamp is set once when the cap is reached and cleared when Effective falls
            // below it, so it marks the start of the current over-cap run. It only changes when
            // this method runs.
            var overCap = entry.Effective >= AnnualCap;
            if (overCap && !entry.OverCapSinceUtc.HasValue)
            {
                entry.OverCapSinceUtc = NowMs();
                Entries.Upsert(entry);
            }
            else if (!overCap && entry.OverCapSinceUtc.HasValue)
            {
                entry.OverCapSinceUtc = null;
                Entries.Upsert(entry);
            }

            return entry.OverCapSinceUtc;
        }
    }

    private TurnoverEntry GetOrNew(string tin)
    {
        return Get(tin) ?? new TurnoverEntry
        {
            Id = Key(tin, UtcNow.Year),
            Tin = tin,
            Year = UtcNow.Year,
            FirstSeenUtc = NowMs(),
        };
    }

    private TurnoverEntry? Get(string tin, int? year = null)
    {
        var entry = Entries.FindById(Key(tin, year ?? UtcNow.Year));
        return entry is null ? null : Normalize(entry);
    }

    /// <summary>
    /// Changes the passed entry in place and returns it. They are stored only if a caller later
    /// upserts the entry.
    /// </summary>
    private static TurnoverEntry Normalize(TurnoverEntry e)
    {
        e.LastSyncUtc = AsUtc(e.LastSyncUtc);
        e.FirstSeenUtc = AsUtc(e.FirstSeenUtc);
        e.OverCapSinceUtc = AsUtc(e.OverCapSinceUtc);

        // Older rows stored only the net figure.
        if (e.Sales == decimal.Zero && e.Refunds == decimal.Zero && e.Net > decimal.Zero)
        {
            // A stored Net of 800 with zero sales and zero refunds reads back as Sales 800.
            e.Sales = e.Net;
        }

        return e;
    }

    private DateTime UtcNow => _clock?.GetUtcTime() ?? DateTime.UtcNow;

    private DateTime NowMs()
    {
        var now = UtcNow;
        // Cuts the time to whole milliseconds, the precision a BSON date keeps, so the value
        // returned matches the one stored.
        return now.AddTicks(-(now.Ticks % TimeSpan.TicksPerMillisecond));
    }

    private static DateTime? AsUtc(DateTime? value)
    {
        if (value is not { } v)
        {
            return null;
        }

        // A time of unspecified kind is taken as already UTC, so its clock value is not shifted.
        return v.Kind switch
        {
            DateTimeKind.Utc => v,
            DateTimeKind.Local => v.ToUniversalTime(),
            _ => DateTime.SpecifyKind(v, DateTimeKind.Utc),
        };
    }

    private static string Key(string tin, int year)
    {
        return $"{tin}:{year}";
    }
}
