/*
 * Gates audit Start scans. MayStart says whether a Start may be issued, MarkStarted arms a lock
 * that blocks further Starts until MarkProofApplied lifts it, and Reset or ReconcileCard clear it
 * from outside. Every state field is read and written only under _gate. Each change is written
 * through to a single LiteDB record that the constructor reloads, so a pending lock survives a
 * restart. A lock held for more than sixty minutes is cleared by the next MayStart call, which
 * also raises an admin alert.
 */
using LiteDB;
using Microsoft.Extensions.Logging;
using Daltedor.Core.Alerts;
using Daltedor.Core.Storage;

namespace Daltedor.Core.Audit;

/// <summary>
/// Client-side throttle for Audit Start scans. A new Audit Start may not be issued while a
/// previous audit's Proof-of-Audit hasn't been delivered yet, and callers may require a minimum
/// interval between two audits.
///
/// <para>
/// State lives in LiteDB rather than in RAM, so the POA "reservation" survives a restart. The
/// reservation has an absolute timeout fallback (<see cref="StuckAwaitingProofTimeout"/>) so a
/// genuinely lost POA cannot wedge the station forever.
/// </para>
/// </summary>
public sealed class AuditCadence
{
    const string CollectionName = "auditCadence";
    /// <summary>
    /// Only one cadence record ever exists: Persist upserts over this id and Load reads it back.
    /// </summary>
    const string DocId = "current";

    /// <summary>
    /// Minimum wall-clock spacing between two audit Start events, even if the previous POA
    /// was already delivered.
    /// </summary>
    public static readonly TimeSpan MinBetweenStarts = TimeSpan.FromMinutes(10);

    /// <summary>
    /// Self-heals the "AwaitingProof" lock after an hour, so a lost POA cannot lock the
    /// station up indefinitely. The operator still has to retry the Start.
    /// </summary>
    public static readonly TimeSpan StuckAwaitingProofTimeout = TimeSpan.FromMinutes(60);

    readonly DaltedorDatabase _database;
    readonly ILogger<AuditCadence> _logger;
    readonly IAdminAlertService _alerts;
    bool _awaitingProof;
    string? _awaitingProofUid;
    decimal? _amountAtStart;
    readonly object _gate = new();
    /// <summary>
    /// DateTime.MinValue means no Start is on record. UtcNow minus it is far larger than any
    /// interval, so the spacing check passes.
    /// </summary>
    DateTime _lastStartUtc = DateTime.MinValue;

    public AuditCadence(DaltedorDatabase database, ILogger<AuditCadence> logger, IAdminAlertService alerts)
    {
        _database = database;
        _logger = logger;
        _alerts = alerts;
        // Loading runs here, before any caller can take _gate, so the first MayStart already sees
        // a lock left over from before a restart.
        Load();
    }

    /// <summary>True until the POA is fed back.</summary>
    public bool AwaitingProof { get { lock (_gate) return _awaitingProof; } }
    /// <summary>The last audit Start time (UTC).</summary>
    public DateTime LastStartUtc { get { lock (_gate) return _lastStartUtc; } }
    /// <summary>The amount recorded with the pending audit Start — null when not recorded.</summary>
    public decimal? AmountAtStart { get { lock (_gate) return _amountAtStart; } }
    /// <summary>The card (UID) whose Start we're awaiting POA for — null when not awaiting.</summary>
    public string? AwaitingProofUid { get { lock (_gate) return _awaitingProofUid; } }

    /// <summary>True when an audit Start may be issued right now.</summary>
    public bool MayStart(TimeSpan minInterval)
    {
        lock (_gate)
        {
            // The comparison is strictly greater. Example: a Start at 10:00 with no POA; at 11:00
            // the gap equals the timeout, so the lock holds; at 11:01 it is cleared here.
            if (_awaitingProof && DateTime.UtcNow - _lastStartUtc > StuckAwaitingProofTimeout)
            {
                var stuckUid = _awaitingProofUid ?? "(unknown)";
                var stuckMinutes = (DateTime.UtcNow - _lastStartUtc).TotalMinutes;
                // ClearLocked also resets the interval clock, so the return below is true at once,
                // whatever minInterval is passed.
                ClearLocked();
                _logger.LogWarning(
                    "Audit cadence: POA for card {Uid} was pending for {Minutes:F0} min (over the {TimeoutMinutes:F0}-min self-heal timeout) — treating as lost and clearing so a fresh Start can be issued.",
                    stuckUid, stuckMinutes, StuckAwaitingProofTimeout.TotalMinutes);
                _alerts.Notify(AdminAlertKind.AuditCadenceStuck,
                    $"Card {stuckUid}: POA pending for {stuckMinutes:F0} min, auto-cleared to allow a fresh Audit Start.");
            }
            // Both conditions must hold. Example with a ten-minute interval: Start at 10:00 and
            // POA applied at 10:07. At 10:08 the answer is false (8 minutes have passed), and from
            // 10:10 on it is true.
            return !_awaitingProof && DateTime.UtcNow - _lastStartUtc >= minInterval;
        }
    }

    /// <summary>
    /// Records a successful audit Start for <paramref name="uid"/>: blocks further audit Starts
    /// until its Proof-of-Audit is fed back via <see cref="MarkProofApplied"/>, and stamps the
    /// interval clock. <paramref name="amountAtStart"/> is stored alongside the state.
    /// </summary>
    public void MarkStarted(string uid, decimal? amountAtStart = null)
    {
        lock (_gate)
        {
            // MarkStarted does not consult MayStart, so a call made without that check overwrites
            // any pending lock and its card UID.
            _lastStartUtc = DateTime.UtcNow;
            _awaitingProof = true;
            _awaitingProofUid = uid;
            _amountAtStart = amountAtStart;
            Persist();
        }
    }

    /// <summary>
    /// Clears the awaiting-proof lock once the POA has been applied. The interval clock is left
    /// running so the next audit still waits its turn.
    /// </summary>
    public void MarkProofApplied()
    {
        lock (_gate)
        {
            _awaitingProof = false;
            _awaitingProofUid = null;
            _amountAtStart = null;
            Persist();
        }
    }

    /// <summary>Operator-forced reset (e.g. POA was delivered through a path the client didn't see).</summary>
    public void Reset()
    {
        lock (_gate)
        {
            // The alert is sent only when a lock was actually held. The clear below runs either
            // way, so Reset always restarts the interval clock as well.
            if (_awaitingProof)
            {
                var wasStuckUid = _awaitingProofUid ?? "(unknown)";
                var minutes = (DateTime.UtcNow - _lastStartUtc).TotalMinutes;
                _alerts.Notify(AdminAlertKind.AuditCadenceStuck,
                    $"Card {wasStuckUid}: POA pending for {minutes:F0} min, manually cleared to allow a fresh Audit Start.");
            }
            ClearLocked();
        }
    }

    /// <summary>
    /// Reconciles the cadence state with the inserted card: when the cadence awaits a POA for a
    /// different card, that stale state is cleared (interval clock included) so the new card's
    /// Audit Start isn't blocked by a phantom POA.
    /// </summary>
    /// <returns>The UID that was cleared, or <c>null</c> if there was nothing to clear.</returns>
    public string? ReconcileCard(string uid)
    {
        lock (_gate)
        {
            // The UID match ignores case. If a lock is held with no UID recorded, any non-null
            // card counts as different, so the lock is cleared and (unknown) is returned.
            if (!_awaitingProof || string.Equals(_awaitingProofUid, uid, StringComparison.OrdinalIgnoreCase))
                return null;
            var stale = _awaitingProofUid ?? "(unknown)";
            ClearLocked();
            return stale;
        }
    }

    /// <summary>
    /// Callers must already hold _gate. Unlike MarkProofApplied, this also zeroes the interval
    /// clock, and it persists the cleared state.
    /// </summary>
    void ClearLocked()
    {
        _awaitingProof = false;
        _awaitingProofUid = null;
        _amountAtStart = null;
        _lastStartUtc = DateTime.MinValue;
        Persist();
    }

    void Load()
    {
        try
        {
            var state = _database.Db.GetCollection<CadenceState>(CollectionName).FindById(DocId);
            // A missing record leaves the field defaults, meaning no lock and no Start on record.
            // A read failure does the same after logging.
            if (state is null) return;
            // Zero ticks, which is what DateTime.MinValue is persisted as, maps back to MinValue.
            // Any other stored tick count is read as UTC.
            _lastStartUtc = state.LastStartUtcTicks > 0 ? new DateTime(state.LastStartUtcTicks, DateTimeKind.Utc) : DateTime.MinValue;
            _awaitingProof = state.AwaitingProof;
            _awaitingProofUid = state.Uid;
            _amountAtStart = state.AmountAtStart;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Audit cadence state could not be loaded; starting with a clean cadence (any pending Audit Start is forgotten).");
        }
    }

    /// <summary>
    /// Every caller runs this inside _gate, so record writes follow the same order as the in-memory
    /// changes. A failed write is only logged: the in-memory state stays as set and keeps gating
    /// until the process ends.
    /// </summary>
    void Persist()
    {
        try
        {
            _database.Db.GetCollection<CadenceState>(CollectionName).Upsert(new CadenceState
            {
                Id = DocId,
                LastStartUtcTicks = _lastStartUtc.Ticks,
                AwaitingProof = _awaitingProof,
                Uid = _awaitingProofUid,
                AmountAtStart = _amountAtStart,
            });
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Audit cadence state could not be persisted (awaitingProof={Awaiting}, lastStart={LastStart:u}); a restart would lose it.",
                _awaitingProof, _lastStartUtc);
        }
    }

    /// <summary>LiteDB-mapped shape of the persisted cadence state. Single record under DocId="current".</summary>
    sealed class CadenceState
    {
        /// <summary>
        /// The default keeps any new record under the single shared id.
        /// </summary>
        [BsonId] public string Id { get; set; } = DocId;
        public long LastStartUtcTicks { get; set; }
        public bool AwaitingProof { get; set; }
        public string? Uid { get; set; }
        public decimal? AmountAtStart { get; set; }
    }
}
