/*
 * Moves events that arrive off the UI thread (license changes, demotions, drive arrivals) onto the
 * WPF dispatcher before touching view state or raising notifications. Two timers drive refreshes:
 * the status tick awaits a status refresh, and the clock tick re-raises the clock display and
 * re-evaluates the export, import and hero state. The audit refresh fetches a JSON array for the
 * current card and rebuilds AuditHistory. It records whether the newest timestamped entry is a
 * local proof.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Daltedor.Core.Audit;
using System.Text.Encodings.Web;
using System.Text.Json.Serialization;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Daltedor.Api;
using Daltedor.Configuration;
using Daltedor.Core;
using Daltedor.Core.Security;
using DispatcherTimer = System.Windows.Threading.DispatcherTimer;
using Daltedor.Licensing;
using Daltedor.SmartCard;

namespace Daltedor.App;

public partial class MainViewModel : ObservableObject
{
    private void OnLicenseStateChanged(LicenseState state)
    {
        // Invoke blocks the raising thread until the UI has handled the change; a null
        // Application.Current skips it.
        Application.Current?.Dispatcher.Invoke(RaiseLicenseChanged);
    }

    private void OnLicenseDemoted(string key, int status)
    {
        Application.Current?.Dispatcher.Invoke(() =>
        {
            // Only status 404 means the seat was revoked; every other status gets the generic
            // reason.
            var reason = status == 404
                ? "this device's seat was revoked"
                : "the license is no longer valid (expired, suspended, or revoked)";
            NotificationRequested?.Invoke("License demoted",
                "This device's ESDC Pro license was rejected — " + reason + ". Signing has reverted to Free-tier rules.");
        });
    }

    private void OnRemovableVolumeArrived(RemovableVolumeInfo volume)
    {
        // InvokeAsync queues the prompt, so the volume event's thread is not held while the user
        // chooses.
        Application.Current?.Dispatcher.InvokeAsync(() => PromptForAuditDrive(volume));
    }

    private bool IsDisplayTimeZone(TimeZoneInfo zone) => zone.Id == _displayTz.Id;

    private void OnAuditHistoryChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        OnPropertyChanged(nameof(NoHistory));
    }

    /// <summary>
    /// Async void is forced by the event-handler signature.
    /// </summary>
    private async void OnStatusTimerTick(object? sender, EventArgs e)
    {
        await RefreshStatusAsync();
    }

    private void OnClockTick(object? sender, EventArgs e)
    {
        OnPropertyChanged(nameof(DaltedorClockDisplay));
        UpdateLocalExportGate();
        UpdateLocalImportGate();
        UpdateHero();
    }

    private async Task RefreshAuditHistoryAsync()
    {
        // No fetch while the card UID is the dash placeholder or empty.
        if (CardUid is "—" or "")
            return;

        try
        {
            var history = await _api.GetAuditHistoryAsync(CardUid);
            // Clearing happens only after the fetch returns, so a failed call leaves the old list
            // in place.
            AuditHistory.Clear();

            DateTime? latest = null;
            var latestIsLocalProof = false;

            foreach (var entry in history.EnumerateArray())
            {
                // Entries without a parseable timestampUtc show "--:--:--" and can never become
                // the latest.
                DateTime? timestamp = entry.TryGetProperty("timestampUtc", out var ts) && ts.TryGetDateTime(out var parsed)
                    ? parsed
                    : null;
                var time = timestamp?.ToLocalTime().ToString("HH:mm:ss") ?? "--:--:--";
                var kind = entry.TryGetProperty("kind", out var kindElement) ? kindElement.GetString() : null;
                var message = entry.TryGetProperty("message", out var messageElement) ? messageElement.GetString() : null;

                AuditHistory.Add(AuditEventVm.From(time, kind, message));

                // The strict ">" keeps the first of equal timestamps; for entries at 10:00 then
                // 09:00, latest stays 10:00 with its flag.
                if (timestamp is { } when && (latest is null || when > latest.Value))
                {
                    latest = when;
                    latestIsLocalProof = IsLocalProof(kind, message);
                }
            }

            OnPropertyChanged("HasAuditHistory");
            // Passes null when the newest entry is not local proof or no entry had a timestamp.
            TrackLocalImport(latestIsLocalProof ? latest : null);
        }
        catch (Exception ex)
        {
            _logger.LogDebug(ex, "Audit history refresh failed.");
        }
    }

    internal static string Attr(string v) => System.Net.WebUtility.HtmlEncode(v);
}
