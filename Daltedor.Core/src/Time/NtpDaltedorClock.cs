/*
 * Produces UTC by adding the monotonic ticks elapsed since a baseline to that baseline instant.
 * The baseline comes from a successful NTP query or, before any sync, from the later of the wall
 * clock and the stored watermark. Every read is clamped to the stored watermark, which is advanced
 * at sync time and at most once a minute afterwards, so returned times do not step back across
 * restarts. One lock guards all mutable fields, while storage writes and logging happen outside
 * it. Time zone state only affects display and can be pinned manually, after which system zone
 * changes are ignored.
 */
using GuerrillaNtp;
using Microsoft.Extensions.Logging;
using Daltedor.Core.Storage;

namespace Daltedor.Core.Time;

/// <summary>
/// Production <see cref="IDaltedorClock"/> backed by a real NTP query through <see cref="GuerrillaNtp"/>.
///
/// UTC is derived from a (<c>TickCount64</c>, <see cref="DateTime"/>) baseline observed at the
/// last successful sync, advanced by the monotonic tick counter. A durable high-water mark keeps
/// the returned time from ever going backwards, also across restarts.
/// </summary>
public sealed class NtpDaltedorClock : IDaltedorClock
{
    /// <summary>
    /// How often the durable high-water mark is re-written while time merely advances.
    /// Backward movement is still clamped on every read, so this changes <i>when</i> the mark is
    /// written, not whether backward movement is caught.
    /// </summary>
    private static readonly TimeSpan WatermarkPersistInterval = TimeSpan.FromMinutes(1);

    private readonly IClockWatermarkStore _watermark;
    private readonly ILogger<NtpDaltedorClock> _logger;
    private readonly object _gate = new();
    /// <summary>
    /// _baselineUtc and _baselineTicks form one pair: an instant and the Environment.TickCount64
    /// value taken at that moment, always written together under _gate.
    /// </summary>
    private DateTime _baselineUtc;
    private long _baselineTicks;
    /// <summary>
    /// Holds the last value handed to the store or set at sync; it is used only to throttle writes
    /// in MaybePersistWatermark.
    /// </summary>
    private DateTime _lastPersistedWatermark;
    private TimeZoneInfo _timeZone;
    private bool _manualTimeZone;
    private bool _synchronized;
    private DateTime _lastTimeSync;
    /// <summary>
    /// Set by a successful sync or by EnsureSeeded, so a sync before the first read means the wall
    /// clock is never used.
    /// </summary>
    private bool _seeded;

    public NtpDaltedorClock(IClockWatermarkStore watermark, ILogger<NtpDaltedorClock> logger)
    {
        _watermark = watermark;
        _logger = logger;
        _timeZone = TimeZoneInfo.Local;
    }

    public DateTime LastTimeSync { get { lock (_gate) { return _lastTimeSync; } } }

    public bool IsSynchronized { get { lock (_gate) { return _synchronized; } } }

    public async Task SyncAsync(string? timeServerUrl, CancellationToken cancellationToken = default)
    {
        // Without a server there is nothing to do, and the synchronisation state is left
        // untouched.
        if (string.IsNullOrWhiteSpace(timeServerUrl))
        {
            return;
        }

        try
        {
            var client = new NtpClient(timeServerUrl);
            var result = await client.QueryAsync(cancellationToken).ConfigureAwait(false);

            if (result.Synchronized)
            {
                // The server instant becomes the new baseline even if it is behind the watermark;
                // GetUtcTime returns the watermark until the ticks carry the baseline past it.
                var serverUtc = result.UtcNow.UtcDateTime;

                lock (_gate)
                {
                    _baselineUtc = serverUtc;
                    _baselineTicks = Environment.TickCount64;
                    _synchronized = true;
                    _seeded = true;
                    _lastTimeSync = serverUtc;
                    _lastPersistedWatermark = serverUtc;
                }

                PersistWatermark(serverUtc);

                _logger.LogInformation(
                    "Time synchronised with {Server}: {Utc:o} (offset {Offset})",
                    timeServerUrl, serverUtc, result.CorrectionOffset);
            }
            else
            {
                lock (_gate)
                {
                    // An unsynchronised answer only clears the flag; the previous baseline keeps
                    // advancing.
                    _synchronized = false;
                }

                _logger.LogWarning(
                    "NTP server {Server} returned an unsynchronised clock; keeping the last known-good time.",
                    timeServerUrl);
            }
        }
        catch (Exception ex)
        {
            // Every failure, including cancellation, is caught here and only clears the flag, so
            // SyncAsync does not throw.
            lock (_gate)
            {
                _synchronized = false;
            }

            // A failed check keeps the last known-good baseline; the next sync retries.
            _logger.LogWarning(
                "Could not check the time with {Server} ({Message}). The last correct time is kept, so invoices are unaffected; it retries later.",
                timeServerUrl, ex.Message);
        }
    }

    public DateTime GetUtcTime()
    {
        DateTime utc;
        long elapsedMs;
        lock (_gate)
        {
            EnsureSeeded();
            // Example: a baseline of 10:00:00 plus 90,000 ms of ticks gives 10:01:30; with a
            // stored watermark of 10:02:00, the read returns 10:02:00.
            elapsedMs = Environment.TickCount64 - _baselineTicks;
            utc = _baselineUtc.AddMilliseconds(elapsedMs);
        }

        // Never produce a time earlier than the durable high-water mark, so transaction
        // timestamps form a non-decreasing series across restarts and backward clock steps.
        var result = _watermark.Read() is { } mark && mark > utc ? mark : utc;
        MaybePersistWatermark(result);
        return result;
    }

    /// <summary>
    /// Calibrates the tick baseline from the durable watermark if nothing else has anchored it.
    ///
    /// Runs on the first <see cref="GetUtcTime"/> of this process, under the gate. The wall clock
    /// is read here once; everything after this point advances from the tick counter.
    /// </summary>
    private void EnsureSeeded()
    {
        if (_seeded)
        {
            return;
        }

        _seeded = true;
        var now = DateTime.UtcNow;
        // Taking the later of the stored mark and the wall clock means a machine whose clock was
        // set back does not start below the last recorded time.
        _baselineUtc = _watermark.Read() is { } last && last > now ? last : now;
        _baselineTicks = Environment.TickCount64;
    }

    /// <summary>
    /// Writes the high-water mark through, but at most once per <see cref="WatermarkPersistInterval"/>.
    /// Backward movement is still clamped regardless, so this only defers recording how far the
    /// clock has come, not whether it has.
    /// </summary>
    private void MaybePersistWatermark(DateTime utc)
    {
        lock (_gate)
        {
            // Example: with the last write at 10:00:00, a read at 10:00:40 is skipped and one at
            // 10:01:05 is written. A read earlier than the last written value gives a negative
            // difference and is skipped too.
            if (utc - _lastPersistedWatermark < WatermarkPersistInterval)
            {
                return;
            }

            // The field is updated under the lock before the write, so two reads in the same
            // minute do not both write.
            _lastPersistedWatermark = utc;
        }

        PersistWatermark(utc);
    }

    /// <summary>
    /// Records the high-water mark, swallowing failures.
    ///
    /// Persistence is best-effort: the clock has already returned the correct time for this instant,
    /// and the mark is only a floor for the instants <i>after</i> a restart or a step backwards.
    /// </summary>
    private void PersistWatermark(DateTime utc)
    {
        try
        {
            _watermark.Advance(utc);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to persist the clock watermark.");
        }
    }

    public DateTime GetLocalTime()
    {
        return TimeZoneInfo.ConvertTimeFromUtc(GetUtcTime(), GetTimeZone());
    }

    public TimeZoneInfo GetTimeZone()
    {
        lock (_gate)
        {
            return _timeZone;
        }
    }

    public void SetManualTimeZone(string timeZoneId)
    {
        // An unknown id throws before any state changes.
        var tz = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
        lock (_gate)
        {
            _timeZone = tz;
            _manualTimeZone = true;
        }

        _logger.LogInformation("Manual time zone set to {Zone}", tz.DisplayName);
    }

    public void RefreshSystemTimeZone()
    {
        TimeZoneInfo.ClearCachedData();
        var system = TimeZoneInfo.Local;
        TimeZoneInfo previous;
        lock (_gate)
        {
            // A manual choice wins over the system zone for the rest of the process, since nothing
            // clears _manualTimeZone.
            if (_manualTimeZone)
            {
                return;
            }

            previous = _timeZone;
            _timeZone = system;
        }

        // This can only change what is displayed (§5.9.3).
        if (!string.Equals(previous.Id, system.Id, StringComparison.Ordinal))
        {
            _logger.LogWarning("Windows time zone changed from {Old} to {New}; invoice dates are now interpreted in the new zone.",
                previous.DisplayName, system.DisplayName);
        }
    }

    public DateTime DaltedorNow()
    {
        var utc = GetUtcTime();
        // Drops everything below whole seconds: 10:01:30.750 becomes 10:01:30, marked as Utc.
        return new DateTime(utc.Year, utc.Month, utc.Day, utc.Hour, utc.Minute, utc.Second, DateTimeKind.Utc);
    }
}
