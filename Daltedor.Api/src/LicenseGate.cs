/*
 * Decides, for each taxpayer TIN, whether a free-edition device may sign a sale. The year's
 * turnover, the over-cap start and a no-contact anchor come from the turnover meter and the
 * licence service, and FreeEditionRules.Evaluate turns them into a status. A blocked status
 * refuses only the invoice kinds FreeEditionRules.IsLimited picks. A stale turnover sync starts
 * one background sync without delaying the sale. Warnings and sync starts are rate-limited by
 * timestamps on the instance, so one shared instance serves all requests.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Metering;
using Daltedor.Core.Time;
using Daltedor.Licensing;

namespace Daltedor.Api;

/// <summary>
/// Thin seam over <see cref="FreeEditionRules"/>: decides whether the Free edition lets a sale
/// be signed for a TIN, from the year's turnover and how long it has been since the TIN's
/// turnover was last synced or licensing was last contacted.
/// </summary>
public sealed class LicenseGate
{
    /// <summary>Code returned when a sale is refused.</summary>
    public const string RefusalCode = "2210";

    /// <summary>
    /// How old the last turnover sync may be before a background sync is started.
    /// </summary>
    public static readonly TimeSpan MaxSyncAge = TimeSpan.FromDays(7);
    /// <summary>
    /// Minimum spacing between repeated free-edition warnings, shared across all TINs.
    /// </summary>
    private static readonly TimeSpan WarnEvery = TimeSpan.FromHours(1);
    private static readonly Decision Ok = new(true);
    /// <summary>
    /// Minimum spacing between background sync starts, even while the sync stays stale.
    /// </summary>
    private static readonly TimeSpan KickEvery = TimeSpan.FromMinutes(5);

    private readonly LicenseService _license;
    private readonly ITurnoverMeter _meter;
    private readonly TurnoverSyncService _sync;
    private readonly ILogger<LicenseGate> _logger;
    private readonly IDaltedorClock _clock;
    private readonly bool _enabled;
    /// <summary>
    /// MinValue start values let the first warning and the first sync start happen at once.
    /// </summary>
    private DateTime _lastWarnUtc;
    /// <summary>
    /// 1 while a background sync runs and 0 otherwise; it is changed only through Interlocked.
    /// </summary>
    private int _syncInFlight;
    private DateTime _lastKickUtc;

    public LicenseGate(
        LicenseService license, ITurnoverMeter meter, TurnoverSyncService sync,
        IOptions<DaltedorOptions> options, ILogger<LicenseGate> logger, IDaltedorClock clock)
    {
        _license = license;
        _meter = meter;
        _sync = sync;
        _logger = logger;
        _clock = clock;
        _enabled = options.Value.Licensing.Enabled;
        _lastWarnUtc = DateTime.MinValue;
        _lastKickUtc = DateTime.MinValue;
    }

    private DateTime UtcNow => _clock.GetUtcTime();

    /// <summary>
    /// The freshest of the TIN's last turnover sync and the last licensing contact. With
    /// neither, the earlier of the meter's own no-contact start and the install date.
    /// </summary>
    private DateTime NoContactSince(string tin)
    {
        // The later of the two times always wins: a TIN sync three days ago and a licensing
        // contact one day ago give one day ago.
        DateTime? anchor = _meter.LastSyncUtc(tin);
        if (_license.LastContactUtc is { } lastContact && (anchor is null || lastContact.UtcDateTime > anchor))
            anchor = lastContact.UtcDateTime;
        if (anchor is not null)
            return anchor.Value;

        // Reached only when neither time exists; the earlier of the meter's own start and the
        // install date is used, so a new meter on an old install counts from installation.
        var noSyncSince = _meter.NoContactSinceUtc(tin);
        if (InstalledUtc() is { } installed && installed < noSyncSince)
            noSyncSince = installed;

        return noSyncSince;
    }

    // The installer's uninstall entry; its InstallDate value is the day of installation.
    private static DateTime? InstalledUtc()
    {
        try
        {
            using var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                @"Software\Microsoft\Windows\CurrentVersion\Uninstall\{B4E1A7D2-6F3C-4A89-9E12-5D8C3F0A7B44}_is1");
            var raw = key?.GetValue("InstallDate") as string;
            // The yyyyMMdd value is read as UTC midnight of that day; a missing key, an
            // unparseable value or any registry error yields null, leaving the meter's date in
            // use.
            return raw is not null
                && DateTime.TryParseExact(raw, "yyyyMMdd",
                       System.Globalization.CultureInfo.InvariantCulture,
                       System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal,
                       out var parsed)
                ? parsed
                : null;
        }
        catch { return null; }
    }

    private bool Applies(TaxCoreCertificateInfo cert) => Applies(cert.TaxCoreApiUrl);

    /// <summary>
    /// The gate applies only when licensing is enabled, the TaxCore URL is not a sandbox, and
    /// this device does not hold Pro.
    /// </summary>
    private bool Applies(string? taxCoreApiUrl) =>
        _enabled
        && taxCoreApiUrl?.Contains("sandbox", StringComparison.OrdinalIgnoreCase) != true
        && !_license.HoldsPro;

    /// <summary>
    /// Free-edition status for the given TIN. The Free edition is a per-TIN allowance.
    /// </summary>
    public FreeLimitStatus StatusFor(string? tin, string? taxCoreApiUrl)
    {
        // An empty TIN or the dash placeholder leaves nothing to count against, so Ok is returned.
        if (!Applies(taxCoreApiUrl) || string.IsNullOrWhiteSpace(tin) || tin == "—")
            return FreeLimitStatus.Ok;

        // EnsureTin runs before any meter read for the TIN.
        _meter.EnsureTin(tin);
        KickSyncIfStale(tin);
        return FreeEditionRules.Evaluate(UtcNow, NoContactSince(tin), _meter.TrackOverCapSince(tin), _meter.GetYearTurnover(tin));
    }

    /// <inheritdoc cref="StatusFor(string?, string?)"/>
    public FreeLimitStatus StatusFor(TaxCoreCertificateInfo cert, DateTime? nowUtc = null)
    {
        if (!Applies(cert) || string.IsNullOrWhiteSpace(cert.Tin)) return FreeLimitStatus.Ok;
        // nowUtc lets a caller evaluate the rules at a moment other than the clock's.
        var now = nowUtc ?? UtcNow;
        _meter.EnsureTin(cert.Tin);
        // No sync is kicked here; CheckAsync does that.
        return FreeEditionRules.Evaluate(now, NoContactSince(cert.Tin), _meter.TrackOverCapSince(cert.Tin), _meter.GetYearTurnover(cert.Tin));
    }

    /// <summary>
    /// Starts a background turnover sync when the TIN's last sync is missing or older than
    /// <see cref="MaxSyncAge"/>, at most once per <see cref="KickEvery"/> and never two at a time.
    /// The sale itself never waits for it.
    /// </summary>
    private void KickSyncIfStale(string tin)
    {
        var last = _meter.LastSyncUtc(tin);
        // With the seven-day limit, a sync eight days ago is stale and one six days ago is not; a
        // TIN that has never synced is stale.
        bool stale = last is null || UtcNow - last.Value > MaxSyncAge;
        // Three gates: the sync is stale, five minutes have passed since the last start, and this
        // caller swapped the flag from 0 to 1. A stale check at 10:03 after a start at 10:00 does
        // nothing.
        if (stale && UtcNow - _lastKickUtc >= KickEvery && Interlocked.CompareExchange(ref _syncInFlight, 1, 0) == 0)
        {
            _lastKickUtc = UtcNow;
            _ = Task.Run(async () =>
            {
                try
                {
                    // The sync call takes no TIN; the TIN only decided staleness.
                    await _sync.SyncNowAsync(CancellationToken.None).ConfigureAwait(false);
                }
                catch
                {
                    // A failed sync is retried on a later kick; it must never take the host down.
                }
                finally
                {
                    // Cleared in finally, so a sync that throws still lets later starts run.
                    Interlocked.Exchange(ref _syncInFlight, 0);
                }
            });
        }
    }

    /// <summary>
    /// The gate every counted invoice type is asked about before it signs. Never throws: if the
    /// check itself fails, the sale is allowed through.
    /// </summary>
    public async Task<Decision> CheckAsync(
        TaxCoreCertificateInfo cert, DaltedorInvoiceType type, DaltedorTransactionType transaction,
        CancellationToken ct = default)
    {
        try
        {
            if (!Applies(cert)) return Ok;
            _meter.EnsureTin(cert.Tin);
            KickSyncIfStale(cert.Tin);
            // StatusFor(cert) never starts a sync, so the call above is the only start on this
            // path.
            var status = StatusFor(cert);
            if (status.State == FreeLimitState.Ok) return Ok;

            var why = status.Reason == FreeLimitReason.Turnover
                ? $"TIN {cert.Tin} is over the FJ${100000m:N0} Free edition limit " +
                  $"(FJ${status.Turnover:N2} this year across all PCs). ESDC Pro is required"
                : $"this PC has not reached Veltrix for over {FreeEditionRules.NoContactLimit.TotalDays:N0} days, " +
                  $"so its sales can't be counted against the Free edition limit. Connect it to the internet " +
                  $"(allow licensing.veltrix.example)";

            // Only a Blocked status with a limited invoice kind is refused; a Blocked status for
            // any other kind falls through to the warning and is allowed.
            if (status.State == FreeLimitState.Blocked && FreeEditionRules.IsLimited(type, transaction))
            {
                _logger.LogWarning("Free edition: sale refused (code {Code}) because {Why}. Refunds, copies and training invoices still sign.",
                    RefusalCode, why);
                return new Decision(false, RefusalCode, why);
            }

            var now = UtcNow;
            // At most one warning per hour; the not-yet-blocked message gives the time from which
            // refusals begin.
            if (now - _lastWarnUtc >= WarnEvery)
            {
                _lastWarnUtc = now;
                if (status.State == FreeLimitState.Blocked)
                    _logger.LogWarning("Free edition: new sales are being refused because {Why}.", why);
                else
                    _logger.LogWarning("Free edition: {Why}. New sales will be refused from {BlockFrom:dd MMM yyyy HH:mm} UTC unless this is fixed.",
                        why, status.BlockFromUtc);
            }
        }
        catch (Exception e)
        {
            _logger.LogDebug(e, "Free edition check failed; sale allowed.");
        }
        // Warning states and failed checks both end here as allowed.
        return Ok;
    }

    /// <summary>
    /// Code and Message are set only on refusals.
    /// </summary>
    public sealed record Decision(bool Allowed, string? Code = null, string? Message = null);
}
