/*
 * Runs a loop that resolves a time server for the active card, asks the clock to sync with it, and
 * then waits the configured interval before repeating until the host stops. The first sync is
 * tried at start-up, before any delay.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;
using Daltedor.Core.Pos;

namespace Daltedor.Core.Time;

/// <summary>
/// Keeps the DALTEDOR clock synchronised while the host runs, so it does not drift between restarts.
///
/// The server URL is the configured value for the active card; the global
/// <see cref="DaltedorOptions.TimeServerUrl"/> is only a fall-back for when none is configured.
/// </summary>
public sealed class TimeSyncBackgroundService : BackgroundService
{
    private readonly IDaltedorClock _clock;
    private readonly ISePinCache _pinCache;
    private readonly IConfigurationStore _configStore;
    private readonly ILogger<TimeSyncBackgroundService> _logger;
    private readonly DaltedorOptions _options;

    public TimeSyncBackgroundService(
        IDaltedorClock clock,
        ISePinCache pinCache,
        IConfigurationStore configStore,
        IOptions<DaltedorOptions> options,
        ILogger<TimeSyncBackgroundService> logger)
    {
        _clock = clock;
        _pinCache = pinCache;
        _configStore = configStore;
        _logger = logger;
        _options = options.Value;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // A zero or negative interval falls back to one hour.
        var interval = _options.TimeSyncInterval > TimeSpan.Zero
            ? _options.TimeSyncInterval
            : TimeSpan.FromHours(1);

        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                var server = ResolveTimeServer();
                // When no server resolves, the sync is skipped for this round but the wait still
                // happens.
                if (!string.IsNullOrWhiteSpace(server))
                {
                    await _clock.SyncAsync(server, stoppingToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                // Failures are logged and the loop continues; cancellation is excluded from this
                // handler and ends ExecuteAsync.
                _logger.LogError(ex, "Time sync loop iteration failed.");
            }

            try
            {
                await Task.Delay(interval, stoppingToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Stopping during the wait leaves the loop without an error.
                break;
            }
        }
    }

    /// <summary>
    /// The active card's configured time server, falling back to the global setting when none
    /// is configured.
    /// </summary>
    private string? ResolveTimeServer()
    {
        var uid = _pinCache.Uid;
        var server = uid is null ? null : _configStore.Read(uid)?.TimeServerUrl;
        // Only null falls back: an empty configured URL is returned as it is, and the loop then
        // skips syncing for that round.
        return server ?? _options.TimeServerUrl;
    }
}
