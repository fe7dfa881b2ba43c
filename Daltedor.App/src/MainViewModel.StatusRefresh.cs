/*
 * Polls the device status and spreads the returned JSON over view-model properties: card identity,
 * PIN state, tax group and rates, safety limits, audit state and a local clock baseline. Identity
 * is fetched only when the card UID changes, and it is cleared once the card is gone.
 * Card-dependent calls sit in an inner try, so a failure there still leaves the API marked online.
 * A failure of the status call itself marks everything offline. Turnover and license-expiry alerts
 * go to the user through NotificationRequested and to an administrator through the license
 * service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Logging;
using Daltedor.Licensing;

namespace Daltedor.App;

public partial class MainViewModel : ObservableObject
{
    private async Task RefreshStatusAsync()
    {
        try
        {
            var status = await _api.GetStatusAsync();
            ApiOnline = true;
            // Raised by name so that bindings re-read these derived texts after every successful
            // status read.
            OnPropertyChanged("NextLicenseCheckText");
            OnPropertyChanged("TaxCoreOnline");
            OnPropertyChanged("TaxCoreOffline");
            OnPropertyChanged("TaxCoreConnectionText");
            OnPropertyChanged("TaxCoreAuthText");
            CardUid = Str(status, "uid", "—");
            SeVersion = Str(status, "secureElementVersion", "—");
            UpdatePinLockState();
            // Both an empty uid and the "—" placeholder count as no card, and the same test is
            // repeated below.
            if (string.IsNullOrEmpty(CardUid) || CardUid == "—")
                RefreshReaders();

            // Runs only when the UID differs from _identityUid, so a card that stays inserted
            // costs one identity call. _identityUid is set only after every field is read, so a
            // failed fetch is retried on the next poll.
            if (!string.IsNullOrEmpty(CardUid) && CardUid != "—" && _identityUid != CardUid)
            {
                try
                {
                    var identity = await _api.GetIdentityAsync();
                    BusinessName = Str(identity, "businessName", "—");
                    Tin = Str(identity, "tin", "—");
                    SellerAddress = Str(identity, "address", "—");
                    // With locationName "Suva" and state "Central" this gives "Suva · Central".
                    // With state empty, "Suva · " is trimmed to "Suva". With both empty the result
                    // is "".
                    SellerLocation = (Str(identity, "locationName", string.Empty) + " · " + Str(identity, "state", string.Empty)).Trim(' ', '·');
                    ApiEndpoint = Str(identity, "taxCoreApiUrl", "—");
                    IssuerOrg = Str(identity, "issuerOrg", string.Empty);
                    IssuerName = Str(identity, "issuerName", string.Empty);
                    IssuerCountry = Str(identity, "issuerCountry", string.Empty);
                    // A missing or unparsable validTo shows "—". A parsed date shows as, for
                    // example, "05 Mar 2027".
                    CertExpiry = identity.TryGetProperty("validTo", out var validTo) && validTo.TryGetDateTime(out var validToDate)
                        ? validToDate.ToString("dd MMM yyyy")
                        : "—";
                    _identityUid = CardUid;
                    OnPropertyChanged("TurnoverText");
                    // The sandbox flag is true when the endpoint contains "sandbox" in any case.
                    // When the endpoint is missing, ApiEndpoint is "—" and the flag is false.
                    _license.ReportCard(new CardIdentity(
                        Tin,
                        BusinessName,
                        Str(identity, "locationName", string.Empty),
                        SellerAddress,
                        Str(identity, "state", string.Empty),
                        CardUid,
                        ApiEndpoint.Contains("sandbox", StringComparison.OrdinalIgnoreCase)));
                }
                catch (Exception ex)
                {
                    _logger.LogDebug(ex, "Identity fetch failed");
                }
            }
            else if (string.IsNullOrEmpty(CardUid) || CardUid == "—")
            {
                // Clears only once, when an identity had been loaded. Resetting _identityUid to
                // null makes any reinserted card, even the same one, fetch its identity again.
                if (_identityUid != null)
                {
                    BusinessName = Tin = SellerAddress = SellerLocation = ApiEndpoint = CertExpiry = "—";
                    IssuerOrg = IssuerName = IssuerCountry = string.Empty;
                    _identityUid = null;
                }
            }

            PinRequired = Bool(status, "isPinRequired");
            // _pinNotified latches so the PIN prompt appears once for each stretch in which a PIN
            // is required. It resets when status reports no PIN needed, so a later requirement
            // notifies again.
            if (PinRequired && !_pinNotified)
            {
                _pinNotified = true;
                NotificationRequested?.Invoke("PIN required", "PELTANIX ESDC requires your Secure Element PIN to enable signing — or your POS can supply it.");
            }
            else if (!PinRequired)
            {
                _pinNotified = false;
            }

            AuditRequired = Bool(status, "auditRequired");
            // The value is 0 when currentTaxRates is missing, is not an object, or has no groupId.
            // GetInt32 throws on a non-numeric groupId, and the outer catch then marks the API
            // offline.
            TaxGroupId = status.TryGetProperty("currentTaxRates", out var groupRates)
                         && groupRates.ValueKind == JsonValueKind.Object
                         && groupRates.TryGetProperty("groupId", out var groupId)
                ? groupId.GetInt32()
                : 0;
            // An array such as [1, 2] becomes "1, 2". Anything other than an array gives an empty
            // string.
            Gsc = status.TryGetProperty("gsc", out var gsc) && gsc.ValueKind == JsonValueKind.Array
                ? string.Join(", ", gsc.EnumerateArray().Select(g => g.ToString()))
                : string.Empty;

            var labelOptions = new List<(string Label, string Display)>();
            var rateRows = new List<TaxRateRow>();
            if (status.TryGetProperty("currentTaxRates", out var taxRates)
                && taxRates.ValueKind == JsonValueKind.Object
                && taxRates.TryGetProperty("taxCategories", out var categories))
            {
                foreach (var category in categories.EnumerateArray())
                {
                    // A missing or non-integer categoryType becomes 0, which is formatted as a
                    // percentage. Only type 2 is shown per unit.
                    var categoryType = category.TryGetProperty("categoryType", out var typeElement) && typeElement.TryGetInt32(out var typeValue)
                        ? typeValue
                        : 0;
                    var categoryName = category.TryGetProperty("name", out var nameElement)
                        ? nameElement.GetString() ?? string.Empty
                        : string.Empty;
                    if (!category.TryGetProperty("taxRates", out var categoryRates))
                        continue;

                    foreach (var entry in categoryRates.EnumerateArray())
                    {
                        // GetProperty throws when an entry has no label, which ends the whole
                        // refresh in the outer catch. Entries with an empty label are skipped.
                        var label = entry.GetProperty("label").GetString() ?? string.Empty;
                        if (label.Length == 0)
                            continue;

                        var rate = entry.TryGetProperty("rate", out var rateElement) && rateElement.TryGetDecimal(out var rateValue)
                            ? rateValue
                            : 0m;
                        // Label "A" with rate 15.50 and type 0 gives "A — 15.5%" and a row value
                        // of "15.5%". With type 2 and rate 0.2 it gives "A — 0.2" and "0.2/unit".
                        // The format "0.##" drops trailing zeros, so 9.00 shows as "9".
                        labelOptions.Add((label, categoryType != 2 ? $"{label} — {rate:0.##}%" : $"{label} — {rate:0.##}"));
                        rateRows.Add(new TaxRateRow(label, categoryName, categoryType != 2 ? $"{rate:0.##}%" : $"{rate:0.##}/unit"));
                    }
                }
            }
            // Called even with an empty list, so a status without rates still reaches the table
            // update.
            UpdateTaxRateRows(rateRows);

            // Labels are de-duplicated and sorted. The collection is replaced only when its
            // contents change, so bindings see no new instance while the labels stay the same.
            var labels = labelOptions.Select(o => o.Label).Distinct().OrderBy(l => l).ToList();
            if (!labels.SequenceEqual(AvailableLabels))
                AvailableLabels = new ObservableCollection<string>(labels);

            // Failures from here on are logged only. ApiOnline stays true, because the status call
            // has already succeeded.
            try
            {
                var safety = await _api.GetSafetyAsync();
                AmountUsed = Dec(safety, "amountUsed");
                AmountLimit = Dec(safety, "amountLimit");
                AmountRemaining = Dec(safety, "amountRemaining");
                AmountFraction = safety.TryGetProperty("usedFraction", out var usedFraction) ? usedFraction.GetDouble() : 0d;
                AmountLocked = Bool(safety, "amountLocked");
                // -1 stands for "not reported".
                PinTriesLeft = safety.TryGetProperty("pinTriesLeft", out var pinTries) ? pinTries.GetInt32() : -1;
                await RefreshAuditStatusAsync();
                await RefreshAuditHistoryAsync();

                // The device time is stamped as UTC whatever its Kind. It is paired with the local
                // UtcNow as a baseline, which is replaced on the first sync or when DaltedorNowUtc()
                // differs by more than 2 seconds. A gap of 1.5 s keeps the old baseline; a gap of
                // 3 s replaces it.
                if (status.TryGetProperty("daltedorDateTime", out var daltedorDateTime) && daltedorDateTime.TryGetDateTime(out var daltedorTime))
                {
                    var daltedorUtc = DateTime.SpecifyKind(daltedorTime, DateTimeKind.Utc);
                    if (!_daltedorSynced || Math.Abs((DaltedorNowUtc() - daltedorUtc).TotalSeconds) > 2d)
                    {
                        _daltedorBaselineUtc = daltedorUtc;
                        _daltedorBaselineLocal = DateTime.UtcNow;
                        _daltedorSynced = true;
                        OnPropertyChanged("DaltedorClockDisplay");
                        OnPropertyChanged("DaltedorDateDisplay");
                    }
                }

                RaiseTurnoverChanged();
                // Only non-Pro installations with a TIN are checked. DequeueNotification yields an
                // int percent or nothing, and the int pattern binds it.
                if (HasTin && !_license.State.IsPro && _turnover.DequeueNotification(Tin) is int percent)
                {
                    // 92 selects the 90% text. Any value below 75 gets the half-used text.
                    TurnoverNotice = percent switch
                    {
                        >= 100 => "You've reached the FJ$100,000 Free turnover for this year — new sales are paused until you activate ESDC Pro. Refunds, copies and training still work.",
                        >= 90 => "You've used 90% of your FJ$100,000 Free turnover for this year. Activate ESDC Pro now to avoid pausing sales.",
                        >= 75 => "You're at 75% of your FJ$100,000 Free turnover for this year — consider ESDC Pro.",
                        _ => "You've used half of your FJ$100,000 Free turnover for this year."
                    };

                    // Only 100 and above and 90 and above reach the user popup and the admin. 75%
                    // and 50% only set TurnoverNotice.
                    if (percent >= 100)
                    {
                        NotificationRequested?.Invoke("Free limit reached", "You've reached the FJ$100,000 Free turnover for this year — new sales are paused until you activate ESDC Pro. Refunds, copies and training still work.");
                        // The task is discarded and not awaited, so the poll does not wait on the
                        // admin notification.
                        _ = _license.NotifyAdminAsync(
                            "license.limit_reached",
                            "critical",
                            "The FJ$100,000 Free-tier turnover limit has been reached for this year — new sales are paused until ESDC Pro is activated.",
                            _options.Notifications.AdminAlertEmail,
                            CancellationToken.None,
                            null);
                    }
                    else if (percent >= 90)
                    {
                        NotificationRequested?.Invoke("Approaching your Free limit", "You've used 90% of your FJ$100,000 Free turnover for this year. Activate ESDC Pro now to avoid pausing sales.");
                        _ = _license.NotifyAdminAsync(
                            "license.limit_reached",
                            "warning",
                            "90% of the FJ$100,000 Free-tier turnover limit has been used for this year.",
                            _options.Notifications.AdminAlertEmail,
                            CancellationToken.None,
                            null);
                    }
                }

                if (_license.State.LicenseExpiresAt is { } expiresAt)
                {
                    var remaining = expiresAt - DateTimeOffset.UtcNow;
                    // The alert fires only inside the final 14 days and at most once every 24
                    // hours. An already-expired license (remaining ≤ 0) sends nothing here.
                    if (remaining > TimeSpan.Zero
                        && remaining <= TimeSpan.FromDays(14)
                        && DateTime.UtcNow - _lastLicenseExpiryAlertUtc >= TimeSpan.FromHours(24))
                    {
                        // The timestamp is recorded before sending, so a failed send is not
                        // retried within 24 hours.
                        _lastLicenseExpiryAlertUtc = DateTime.UtcNow;
                        _ = _license.NotifyAdminAsync(
                            "license.expiring_soon",
                            remaining <= TimeSpan.FromDays(3) ? "critical" : "warning",
                            $"The PELTANIX ESDC license expires in {remaining.Days} day(s) (on {DaltedorFormats.Full(expiresAt.LocalDateTime)}). Renew to avoid an interruption.",
                            _options.Notifications.AdminAlertEmail,
                            CancellationToken.None,
                            null);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogDebug(ex, "Card-dependent status refresh failed (card removed mid-poll?) — API itself is fine.");
            }

            // Set even when the inner block failed, because it lies outside the inner try.
            StatusUpdated = DateTime.Now.ToString("HH:mm:ss");
        }
        catch (Exception ex)
        {
            // Reached only when the status call, or parsing outside the inner try, fails. All
            // three indicators then switch to their offline values.
            ApiOnline = false;
            StatusUpdated = "unavailable";
            RemoteAuditState = "Offline";
            _logger.LogDebug(ex, "Status refresh failed");
        }
    }
}
