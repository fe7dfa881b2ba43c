/*
 * Keeps this device's licence current. At start it loads the licence state and registers the
 * device if it holds no licence; then, after every renewal interval, it renews and retries
 * registration. It also hooks the licence service's rejection event, so each rejection sends a
 * critical alert to the configured administrator address. Failures are logged and retried on the
 * next tick instead of stopping the host.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;
using Daltedor.Licensing;

namespace Daltedor.Api;

/// <summary>
/// Keeps the licence state fresh. Startup and a background renewal loop call
/// <see cref="LicenseService.EnsureLicensedAsync"/>, which registers an unlicensed device.
/// If registration or renewal fails, signing is not affected and it retries later.
/// </summary>
public sealed class LicenseBackgroundService : BackgroundService
{
    private readonly LicenseService _license;
    private readonly IOptions<DaltedorOptions> _options;
    private readonly ILogger<LicenseBackgroundService> _logger;

    public LicenseBackgroundService(
        LicenseService license, IOptions<DaltedorOptions> options, ILogger<LicenseBackgroundService> logger)
    {
        _license = license;
        _options = options;
        _logger = logger;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        var licensing = _options.Value.Licensing;
        // With licensing disabled the service ends at once: no alert is wired and no renewal ever
        // runs.
        if (!licensing.Enabled) return;

        // Wire the licence-rejection alert to the administrator.
        _license.Rejected += (key, status) =>
        {
            // Show only the last four characters of the licence key.
            var shown = key.Length > 4 ? $"…{key[^4..]}" : key;
            // Status 404 means only this device's activation is gone; any other status is reported
            // as the whole licence being rejected. A key ending "1234" is shown as "…1234", and a
            // key of four characters or fewer is shown whole.
            var detail = status == 404
                ? $"This device's own seat on license {shown} was revoked (its activation no longer exists) — demoted to Free/Unactivated."
                : $"License {shown} was rejected by SLS (expired, suspended, or revoked) — this device has been demoted to Free/Unactivated.";
            // Fired and not awaited, with no cancellation, so the event raiser is never held up by
            // the send; the full key is still passed to the notifier.
            _ = _license.NotifyAdminAsync(
                "license.rejected", "critical",
                detail,
                _options.Value.Notifications.AdminAlertEmail, CancellationToken.None, key);
        };

        try
        {
            await _license.InitializeAsync(stoppingToken);

            // An unlicensed machine is registered at startup.
            if (await _license.EnsureLicensedAsync(stoppingToken))
                _logger.LogInformation("This installation was registered with Veltrix and given its Free licence.");
            _logger.LogInformation("License initialized: {Edition} (tier {Tier}).", _license.State.Edition, _license.State.Tier ?? "-");
        }
        catch (Exception e)
        {
            // A failed start-up check still falls through to the renewal loop, so registration is
            // retried after one interval.
            _logger.LogWarning("Could not check the licence with Veltrix ({Reason}). Signing is not affected; it retries later.",
                e.GetBaseException().Message);
        }

        var interval = licensing.RenewInterval;
        while (!stoppingToken.IsCancellationRequested)
        {
            // The delay comes first, so the first renewal runs one full interval after start-up;
            // stopping during the wait ends the loop.
            try { await Task.Delay(interval, stoppingToken); }
            catch (OperationCanceledException) { break; }
            try
            {
                // Failures here log only at Debug, since an offline device fails on every
                // interval.
                await _license.RenewAsync(stoppingToken);

                // Register the device if it is still unlicensed.
                if (await _license.EnsureLicensedAsync(stoppingToken))
                    _logger.LogInformation("This installation was registered with Veltrix and given its Free licence.");
            }
            catch (Exception e) { _logger.LogDebug(e, "License renew failed (offline?)."); }
        }
    }
}
