/*
 * Reports this PC's turnover per TIN for the year to the licence server and takes back what the
 * server filed for each TIN across all PCs, so the turnover meter (and with it the Free edition's
 * cap) counts the other PCs' sales too. Runs at start and then every licence renew interval; the
 * licence gate and the desk app start one on demand with SyncNowAsync. A failed report changes
 * nothing: the meter keeps its counts and its last sync time, which the no-contact rule reads.
 * Built into Daltedor.Core (its csproj includes this file): it needs Core's turnover meter, and
 * Core builds on this library.
 */
using System.Reflection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;
using Daltedor.Core.Metering;

namespace Daltedor.Licensing;

public sealed class TurnoverSyncService : BackgroundService
{
    private readonly SlsClient _sls;
    private readonly LicenseService _license;
    private readonly ITurnoverMeter _meter;
    private readonly IOptions<DaltedorOptions> _options;
    private readonly ILogger<TurnoverSyncService> _logger;
    private readonly SemaphoreSlim _gate = new(1, 1);

    public TurnoverSyncService(SlsClient sls, LicenseService license, ITurnoverMeter meter,
        IOptions<DaltedorOptions> options, ILogger<TurnoverSyncService> logger)
    {
        _sls = sls;
        _license = license;
        _meter = meter;
        _options = options;
        _logger = logger;
    }

    public async Task SyncNowAsync(CancellationToken ct = default)
    {
        await _gate.WaitAsync(ct).ConfigureAwait(false);
        try
        {
            var entries = _meter.CurrentEntries();
            if (entries.Count == 0)
            {
                return;
            }
            var filed = await _sls.ReportTurnoverAsync(DeviceFingerprint.Compute(), Environment.MachineName,
                Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? string.Empty, _license.State.LicenseKey,
                entries.Select(e => (e.Tin, e.Year, e.Sales, e.Refunds)), ct).ConfigureAwait(false);
            if (filed is null)
            {
                _logger.LogDebug("Turnover report not accepted by the licence server; counts stay local.");
                return;
            }
            foreach (var t in filed)
            {
                _meter.ApplySync(new TurnoverSyncResult(t.Tin, t.Year, t.DeviceSales, t.DeviceRefunds, t.TotalNet));
            }
        }
        finally
        {
            _gate.Release();
        }
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                await SyncNowAsync(stoppingToken).ConfigureAwait(false);
            }
            catch (Exception e) when (e is not OperationCanceledException)
            {
                _logger.LogDebug(e, "Turnover sync failed (offline?).");
            }
            try
            {
                await Task.Delay(_options.Value.Licensing.RenewInterval, stoppingToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                break;
            }
        }
    }
}
