/*
 * Reads the operating system clock directly and keeps only a time zone and a diagnostic sync
 * timestamp; SyncAsync contacts no server.
 */
namespace Daltedor.Core.Time;

/// <summary>
/// <see cref="IDaltedorClock"/> backed by the operating system clock. Suitable for a POS host that
/// keeps its own time synchronised with an internet time server (§5.9.1).
/// </summary>
public sealed class SystemDaltedorClock : IDaltedorClock
{
    private TimeZoneInfo _timeZone = TimeZoneInfo.Local;

    public DateTime LastTimeSync { get; private set; } = DateTime.UtcNow;

    // The host's own time sync is not verified here, so this clock never reports itself synchronised.
    public bool IsSynchronized => false;

    public Task SyncAsync(string? timeServerUrl, CancellationToken cancellationToken = default)
    {
        // Relies on the host's own time-sync service; recorded for diagnostics.
        LastTimeSync = DateTime.UtcNow;
        return Task.CompletedTask;
    }

    public DateTime GetUtcTime() => DateTime.UtcNow;

    public DateTime GetLocalTime() => TimeZoneInfo.ConvertTimeFromUtc(GetUtcTime(), _timeZone);

    public TimeZoneInfo GetTimeZone() => _timeZone;

    public void SetManualTimeZone(string timeZoneId)
    {
        _timeZone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
    }

    /// <summary>
    /// Truncates to whole seconds like the NTP clock. No RefreshSystemTimeZone is defined here, so
    /// the interface's no-op default applies when it is called through IDaltedorClock.
    /// </summary>
    public DateTime DaltedorNow()
    {
        var utc = GetUtcTime();
        return new DateTime(utc.Year, utc.Month, utc.Day, utc.Hour, utc.Minute, utc.Second, DateTimeKind.Utc);
    }
}
