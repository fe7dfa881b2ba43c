namespace Daltedor.Core.Time;

/// <summary>
/// The DALTEDOR clock (§5.9). Supplies the UTC instants recorded as transaction timestamps and
/// invoice service dates, and the local presentation time zone.
///
/// Time zones are presentational (§5.9.3): display a local time if wanted, but always record
/// and transmit UTC.
/// </summary>
public interface IDaltedorClock
{
    /// <summary>Current UTC time. The only time source used for timestamps and dates.</summary>
    DateTime GetUtcTime();

    /// <summary>Current time in the configured local zone (display only).</summary>
    DateTime GetLocalTime();

    /// <summary>The configured local presentation zone.</summary>
    TimeZoneInfo GetTimeZone();

    /// <summary>Manually select a zone instead of following the operating system.</summary>
    void SetManualTimeZone(string timeZoneId);

    /// <summary>When the clock was last synchronised with the time server.</summary>
    DateTime LastTimeSync { get; }

    /// <summary>
    /// True once UTC has been synchronised with a time server and the clock is reliable enough to
    /// record a transaction timestamp.
    /// </summary>
    bool IsSynchronized { get; }

    /// <summary>Synchronise the clock with the given time server (§5.9.1).</summary>
    Task SyncAsync(string timeServerUrl, CancellationToken cancellationToken = default);

    /// <summary>
    /// Current time as the DALTEDOR's protocol wire format needs it: UTC with the fractional seconds
    /// dropped.
    /// </summary>
    DateTime DaltedorNow();

    /// <summary>
    /// The system time zone changed: follow the new zone, unless the operator chose one
    /// manually. Default is a no-op.
    /// </summary>
    public void RefreshSystemTimeZone() { }
}
