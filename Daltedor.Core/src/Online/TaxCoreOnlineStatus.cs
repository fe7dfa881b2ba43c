/*
 * What the app shows of the link to TaxCore. Reachability is an unauthenticated probe of the TaxCore
 * API (null until the first probe ends); the connection status is the last authenticated check, a
 * token exchange with the card's key, which runs only once a verified PIN is cached.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;
using Daltedor.Core.Pos;
using Daltedor.Networking;

namespace Daltedor.Core.Online;

public interface ITaxCoreConnectionStatus
{
    bool IsOnline { get; }
    DateTime? LastCheckedUtc { get; }
}

public interface ITaxCoreReachability
{
    bool? IsReachable { get; }
}

public sealed class TaxCoreConnectionStatus : ITaxCoreConnectionStatus
{
    public bool IsOnline { get; internal set; }
    public DateTime? LastCheckedUtc { get; internal set; }
}

public sealed class TaxCoreReachability : ITaxCoreReachability
{
    public bool? IsReachable { get; internal set; }
}

public sealed class OnlineStatusBackgroundService(
    ISePinCache pinCache,
    ITokenService tokens,
    TaxCoreConnectionStatus status,
    IOptions<DaltedorOptions> options,
    ILogger<OnlineStatusBackgroundService> logger) : BackgroundService
{
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        using var timer = new PeriodicTimer(TimeSpan.FromMinutes(1));
        do
        {
            var uid = pinCache.Uid;
            if (uid is null || !pinCache.TryGet(out var pin)) continue;
            try
            {
                // A token still valid was obtained by an authenticated exchange; a new one is
                // fetched only when it has lapsed.
                if (!tokens.HasValidToken)
                    await tokens.AcquireTokenAsync(pin, uid, options.Value.ReaderName, stoppingToken).ConfigureAwait(false);
                status.IsOnline = true;
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                status.IsOnline = false;
                logger.LogInformation("TaxCore authenticated check failed for {Uid}: {Message}", uid, ex.Message);
            }
            finally
            {
                Array.Clear(pin);
            }
            status.LastCheckedUtc = DateTime.UtcNow;
        }
        while (await timer.WaitForNextTickAsync(stoppingToken).ConfigureAwait(false));
    }
}

public sealed class TaxCoreReachabilityBackgroundService(
    IEnvironmentConfigurationClient client,
    ITaxCoreEndpoint endpoint,
    TaxCoreReachability reachability,
    ILogger<TaxCoreReachabilityBackgroundService> logger) : BackgroundService
{
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        using var timer = new PeriodicTimer(TimeSpan.FromSeconds(30));
        do
        {
            try
            {
                var (reachable, message) = await client.ProbeAsync(endpoint.BaseUri.ToString(), [], stoppingToken).ConfigureAwait(false);
                if (reachability.IsReachable != reachable)
                    logger.LogInformation("TaxCore reachability: {Message}", message);
                reachability.IsReachable = reachable;
            }
            catch (InvalidOperationException)
            {
                // No TaxCore address yet (no card read, none configured): nothing to probe.
            }
        }
        while (await timer.WaitForNextTickAsync(stoppingToken).ConfigureAwait(false));
    }
}
