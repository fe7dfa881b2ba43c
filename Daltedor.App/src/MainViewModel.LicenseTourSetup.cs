/*
 * Holds the main window's state and commands for licence activation, the yearly turnover
 * allowance, the onboarding tour, diagnostics, card readers and system setup fixes. Most licence
 * and turnover properties are computed on every read, so each command that changes licence state
 * ends by calling RaiseLicenseChanged, which tells bindings to read them again. When activation
 * returns HTTP 409 (Conflict), the key and any account token are kept in _pendingLicenseKey and
 * _pendingBearerToken and the seat picker is filled. FreeSeatAndRetry reuses those values, and a
 * successful retry or CancelSeatPicker clears them. Setup checks and the free-limit status are
 * cached by timestamps so frequent bindings don't query the system each time.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Daltedor.Api;
using Daltedor.Licensing;
using Daltedor.Core.Metering;
using Daltedor.Configuration;
using Daltedor.SmartCard;

namespace Daltedor.App;

public partial class MainViewModel : ObservableObject
{
    /// <summary>
    /// When the next check-in with the license server is due — one renew interval after the last
    /// successful one (<see cref="LicenseOptions.RenewInterval"/>), or "pending first check-in" if this
    /// device hasn't checked in yet.
    /// </summary>
    public string NextLicenseCheckText =>
        _license.LastCheckedInAt is DateTimeOffset t
            ? DaltedorFormats.Full((t + _options.Licensing.RenewInterval).LocalDateTime)
            : "pending first check-in";

    /// <summary>The license key, masked — last 4 chars only.</summary>
    public string LicenseKeyMasked =>
        _license.State.LicenseKey is { Length: > 4 } k ? "…" + k[^4..] : "—";

    /// <summary>How this license was activated — an account sign-in or a product key.</summary>
    public string LicenseActivationMethod =>
        string.IsNullOrEmpty(_license.State.Account) ? "Product key" : "Northwind account";

    /// <summary>Stable per-device id.</summary>
    public string DeviceFingerprint => Daltedor.Licensing.DeviceFingerprint.Compute();

    /// <summary>This PC's Windows computer name.</summary>
    public string MachineName => Environment.MachineName;

    /// <summary>Op-system description for the details popover.</summary>
    public string OsDescription => System.Runtime.InteropServices.RuntimeInformation.OSDescription;

    /// <summary>Whether this device is currently activated.</summary>
    public bool IsActivated => _license.State.IsActivated;

    /// <summary>
    /// True when the account sign-in option should appear: account sign-in is enabled
    /// (<see cref="LicenseOptions.AccountSignInEnabled"/>) and this isn't the Pro edition.
    /// </summary>
    public bool ShowSignInWithDefy =>
        _options.Licensing.AccountSignInEnabled && !IsProEdition;

    /// <summary>True when this computer has a tax account number (TIN) configured.</summary>
    private bool HasTin =>
        !string.IsNullOrEmpty(Tin) && Tin != "—";

    /// <summary>This year's turnover on this TIN; 0 with no TIN configured.</summary>
    public decimal TurnoverUsed =>
        HasTin ? _turnover.GetYearTurnover(Tin!) : 0;

    /// <summary>Fraction of the yearly cap already used on this TIN (0 with no TIN configured) —
    /// drives the allowance progress bar.</summary>
    public double TurnoverFraction =>
        HasTin ? _turnover.FractionUsed(Tin!) : 0;

    /// <summary>True when the configured endpoint is a sandbox environment,
    /// not production — test sales don't count towards the limit.</summary>
    private bool IsSandboxCard =>
        ApiEndpoint.Contains("sandbox", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// A sandbox endpoint replaces the figures with a fixed notice. Otherwise TurnoverUsed is
    /// formatted with N0, which rounds to whole units with group separators, so 12345.67 shows as
    /// "$12,346 of $100,000 this year".
    /// </summary>
    public string TurnoverText =>
        IsSandboxCard
            ? "Sandbox card: test sales don't count towards the limit"
            : $"${TurnoverUsed:N0} of ${100000m:N0} this year";

    /// <summary>Hides the turnover bar once this install is Pro.</summary>
    public bool ShowTurnover => !_license.State.IsPro;

    /// <summary>True when a non-Pro install's turnover on this TIN is over the cap.</summary>
    public bool IsTurnoverBlocked => ShowTurnover && HasTin && _turnover.IsOverCap(Tin!);

    /// <summary>
    /// Every licence-derived property here is computed on read, so bindings only see a change when
    /// it is raised explicitly. A property left out of this list keeps showing its old value until
    /// something else raises it. Turnover properties are included because ShowTurnover and
    /// IsTurnoverBlocked depend on the Pro flag.
    /// </summary>
    private void RaiseLicenseChanged()
    {
        OnPropertyChanged(nameof(LicenseEditionText));
        OnPropertyChanged(nameof(IsProEdition));
        OnPropertyChanged(nameof(IsFreeEdition));
        OnPropertyChanged(nameof(LicenseTierText));
        OnPropertyChanged(nameof(LicenseExpiryText));
        OnPropertyChanged(nameof(RealLicenseExpiryText));
        OnPropertyChanged(nameof(NextLicenseCheckText));
        OnPropertyChanged(nameof(LicenseKeyMasked));
        OnPropertyChanged(nameof(LicenseActivationMethod));
        OnPropertyChanged(nameof(IsActivated));
        OnPropertyChanged(nameof(IsFreeRegistered));
        OnPropertyChanged(nameof(IsNotRegistered));
        OnPropertyChanged(nameof(LicenseKeyText));
        OnPropertyChanged(nameof(LastLicenseCheckText));
        OnPropertyChanged(nameof(ShowTurnover));
        OnPropertyChanged(nameof(ShowSignInWithDefy));
        OnPropertyChanged(nameof(IsTurnoverBlocked));
        RaiseTurnoverChanged();
    }

    /// <summary>
    /// Re-raises the properties read from the turnover store for the current TIN. None of them is
    /// cached, so call this after the counted turnover or the TIN changes.
    /// </summary>
    private void RaiseTurnoverChanged()
    {
        OnPropertyChanged(nameof(TurnoverUsed));
        OnPropertyChanged(nameof(TurnoverFraction));
        OnPropertyChanged(nameof(TurnoverText));
        OnPropertyChanged(nameof(IsTurnoverBlocked));
    }

    /// <summary>
    /// Blank or whitespace-only input stops before any request is made and sets only a prompt. The
    /// key is trimmed, so spaces copied around a pasted key never reach the server.
    /// </summary>
    [RelayCommand]
    private async Task ActivateLicense()
    {
        if (string.IsNullOrWhiteSpace(LicenseKeyInput))
        {
            LicenseMessage = "Enter your license key.";
            return;
        }

        LicenseBusy = true;
        LicenseMessage = "Activating…";
        try
        {
            string key = LicenseKeyInput.Trim();
            var (ok, info, status, serverKey) = await _license.ActivateWithKeyAsync(key);
            // A 409 failure means every seat is taken. The key is kept as pending with no bearer
            // token, which makes FreeSeatAndRetry retry by key. The finally block still clears
            // LicenseBusy after the early return.
            if (!ok && status == 409)
            {
                _pendingLicenseKey = key;
                _pendingBearerToken = null;
                await ShowSeatPickerAsync(key);
                return;
            }
            LicenseMessage = ok ? "Activated — thank you!" : "Activation failed: " + info;
            if (ok)
            {
                // The input is cleared only on success, so a rejected key stays in the box for
                // correction.
                LicenseKeyInput = string.Empty;
                TurnoverNotice = string.Empty;
                _license.NotifyAdminAsync(
                    "license.device_activated",
                    "info",
                    "This device activated a Pro license key.",
                    _options.Notifications.AdminAlertEmail);
            }
            RaiseLicenseChanged();
        }
        catch (Exception ex)
        {
            LicenseMessage = "Activation failed: " + ex.Message;
        }
        finally
        {
            LicenseBusy = false;
        }
    }

    /// <summary>
    /// Signs this device in through the browser-based account flow, then activates it with the
    /// returned access token. Pressing Cancel stops a pending sign-in.
    /// </summary>
    [RelayCommand]
    private async Task SignInWithDefy()
    {
        if (_defySignInCancellation != null)
        {
            return; // A sign-in is already pending; the Cancel button stops it.
        }
        // A second call while one sign-in is pending returns at the guard above, so at most one
        // browser sign-in runs from this view model at a time.
        var cancellation = new CancellationTokenSource();
        try
        {
            _defySignInCancellation = cancellation;
            IsDefySignInPending = true;
            LicenseBusy = true;
            LicenseMessage = "Opening your browser to sign in with Northwind…";
            try
            {
                SignInResult result = await _signIn.SignInAsync(cancellation.Token);
                // This is cleared as soon as the browser step returns. The activation call below
                // does not receive the cancellation token.
                IsDefySignInPending = false;
                if (!result.Ok)
                {
                    // A failed result that carries no error text is reported as a cancellation.
                    LicenseMessage = result.Error ?? "Sign-in cancelled.";
                    return;
                }

                LicenseMessage = "Activating your license…";
                // The account path sends the access token together with the configured product
                // key. On a 409, the fourth value is the licence key whose seats are full, and it
                // must be non-null for the seat picker to have seats to list.
                var (actOk, actInfo, actStatus, pendingKey) = await _license.ActivateWithAccountAsync(result.AccessToken, _options.Licensing.ProductKey);
                if (!actOk && actStatus == 409 && pendingKey is not null)
                {
                    // Account already holds its seats — let the merchant free one and retry.
                    _pendingLicenseKey = pendingKey;
                    // Keeping the token makes FreeSeatAndRetry repeat the account activation
                    // instead of a key activation.
                    _pendingBearerToken = result.AccessToken;
                    await ShowSeatPickerAsync(pendingKey);
                    return;
                }
                LicenseMessage = actOk ? "Activated with your Northwind account — thank you!" : "Activation failed: " + actInfo;
                if (actOk)
                {
                    TurnoverNotice = string.Empty;
                    _license.NotifyAdminAsync(
                        "license.device_activated",
                        "info",
                        "This device activated its Pro license via your Northwind Account.",
                        _options.Notifications.AdminAlertEmail);
                }
                RaiseLicenseChanged();
            }
            catch (OperationCanceledException)
            {
                LicenseMessage = "Sign-in cancelled. You can try again.";
            }
            catch (Exception ex)
            {
                LicenseMessage = "Sign-in failed: " + ex.Message;
            }
            finally
            {
                // The field is cleared only if it still holds this call's source, so finishing
                // this run can never drop a source belonging to a newer sign-in.
                if (ReferenceEquals(_defySignInCancellation, cancellation))
                {
                    _defySignInCancellation = null;
                }
                IsDefySignInPending = false;
                LicenseBusy = false;
            }
        }
        finally
        {
            // Disposal comes after the inner finally has removed the source from the field, so
            // CancelDefySignIn never reaches a disposed source from this run.
            cancellation?.Dispose();
        }
    }

    /// <summary>
    /// Aborts a pending sign-in (see <see cref="IsDefySignInPending"/>) by cancelling
    /// <see cref="_defySignInCancellation"/>; <see cref="SignInWithDefy"/> then reports
    /// "Sign-in cancelled" and unlocks the UI again.
    /// </summary>
    [RelayCommand]
    private void CancelDefySignIn()
    {
        LicenseMessage = "Cancelling sign-in…";
        // With no sign-in pending the field is null, so only the message changes.
        _defySignInCancellation?.Cancel();
    }

    /// <summary>Drives the all-seats-in-use picker shown on the sign-in card.</summary>
    public ObservableCollection<SeatOption> AvailableSeats { get; } = new();

    /// <summary>
    /// Fills AvailableSeats from the seats currently held on the key and shows the picker. If
    /// listing fails, the picker stays hidden, but the pending key and token set by the caller
    /// remain until CancelSeatPicker or a later successful activation clears them.
    /// </summary>
    private async Task ShowSeatPickerAsync(string licenseKey)
    {
        var seats = await _license.ListSeatsAsync(licenseKey);
        if (!seats.Ok)
        {
            LicenseMessage = "All seats on this license are in use, and the current seats couldn't be listed: " + seats.Error;
            return;
        }
        // The list is cleared first, so a repeated 409 shows only the current seats and not
        // duplicates from an earlier listing.
        AvailableSeats.Clear();
        foreach (var s in seats.Seats)
        {
            AvailableSeats.Add(new SeatOption(s.DeviceFingerprint, s.Label, s.LastCheckedInAt));
        }
        // SeatLimit comes from the listing; a limit of 3 reads "All 3 seat(s) on this license are
        // already in use…".
        SeatPickerMessage = $"All {seats.SeatLimit} seat(s) on this license are already in use. Pick one to free and retry activation on this device:";
        SeatPickerVisible = true;
        // The licence message is emptied so the picker's own prompt is the only text shown.
        LicenseMessage = string.Empty;
    }

    /// <summary>
    /// Needs a pending key left by an earlier 409; with no key, or with no seat passed, it does
    /// nothing. The chosen seat is freed first, and activation is retried only if that succeeded,
    /// so a failed free leaves the picker open for another choice. The retry uses the kept account
    /// token when SignInWithDefy stored one, otherwise the pending key.
    /// </summary>
    [RelayCommand]
    private async Task FreeSeatAndRetry(SeatOption seat)
    {
        if (seat is null || _pendingLicenseKey is null)
        {
            return;
        }
        LicenseBusy = true;
        LicenseMessage = "Freeing the seat on " + seat.Display + "…";
        try
        {
            var freed = await _license.FreeSeatAsync(_pendingLicenseKey, seat.DeviceFingerprint);
            if (!freed)
            {
                LicenseMessage = "Couldn't free that seat — check your connection and try again.";
                return;
            }
            // The picker hides once the seat is freed. If the retry then fails, the pending key
            // and token stay set, but the picker is not reopened here.
            SeatPickerVisible = false;
            LicenseMessage = "Seat freed — activating this device…";

            (bool Ok, string Info, int StatusCode, string? ServerKey) result =
                _pendingBearerToken is not null
                    ? await _license.ActivateWithAccountAsync(_pendingBearerToken, _options.Licensing.ProductKey)
                    : await _license.ActivateWithKeyAsync(_pendingLicenseKey);

            LicenseMessage = result.Ok ? "Activated — thank you!" : "Activation failed: " + result.Info;
            if (result.Ok)
            {
                // This is sent at warning level because another device has just lost its seat on
                // the licence.
                _license.NotifyAdminAsync(
                    "license.seat_replaced",
                    "warning",
                    "This device replaced the seat previously held by '" + seat.Display + "' on this license (that device is now deactivated).",
                    _options.Notifications.AdminAlertEmail);
                LicenseKeyInput = string.Empty;
                TurnoverNotice = string.Empty;
                // Pending values are cleared only after a successful retry.
                _pendingLicenseKey = null;
                _pendingBearerToken = null;
            }
            RaiseLicenseChanged();
        }
        catch (Exception ex)
        {
            LicenseMessage = "Activation failed: " + ex.Message;
        }
        finally
        {
            LicenseBusy = false;
        }
    }

    /// <summary>
    /// Drops the pending key and token along with the seat list, so FreeSeatAndRetry does nothing
    /// until a new 409 sets them again.
    /// </summary>
    [RelayCommand]
    private void CancelSeatPicker()
    {
        SeatPickerVisible = false;
        AvailableSeats.Clear();
        _pendingLicenseKey = null;
        _pendingBearerToken = null;
        LicenseMessage = string.Empty;
    }

    /// <summary>
    /// Registers this PC for its licence through <see cref="LicenseService.EnsureLicensedAsync"/>.
    /// </summary>
    [RelayCommand]
    private async Task RegisterFreeNow()
    {
        LicenseBusy = true;
        LicenseMessage = "Registering this PC with Northwind…";
        try
        {
            await _license.EnsureLicensedAsync();
            // EnsureLicensedAsync returns no result here, so the outcome is read back from the
            // activation flag. A false flag is reported as the server being unreachable.
            LicenseMessage = _license.State.IsActivated
                ? "Registered — this PC now has its Free licence."
                : "Couldn't reach Northwind. Check the internet connection and allow sls.northwind.example in your firewall or proxy, then try again.";
            RaiseLicenseChanged();
        }
        catch (Exception ex)
        {
            LicenseMessage = "Registration failed: " + ex.Message;
        }
        finally
        {
            LicenseBusy = false;
        }
    }

    [RelayCommand]
    private async Task CheckLicenseNow()
    {
        LicenseBusy = true;
        LicenseMessage = "Checking with the license server…";
        try
        {
            // A false result has two meanings, told apart by the activation flag. If the device is
            // still activated, the cached licence is kept and the failure is reported as
            // unreachable. If it is no longer activated, the check is reported as a failed
            // deactivation.
            bool approved = await _license.RenewAsync();
            LicenseMessage = approved
                ? "Checked — license is up to date."
                : _license.State.IsActivated
                    ? "Couldn't reach the license server — using the cached license for now."
                    : "License check failed — this device is no longer activated (see above).";
            RaiseLicenseChanged();
        }
        catch (Exception ex)
        {
            LicenseMessage = "License check failed: " + ex.Message;
        }
        finally
        {
            LicenseBusy = false;
        }
    }

    [RelayCommand]
    private async Task DeactivateLicense()
    {
        LicenseBusy = true;
        try
        {
            // The key is read and the admin notice is sent before DeactivateAsync, while the state
            // still holds the key. With no key stored, no notice is sent, but deactivation still
            // runs.
            string? deviceKey = _license.State.LicenseKey;
            if (deviceKey is not null)
            {
                _license.NotifyAdminAsync("license.device_deactivated", "warning",
                    "This device was manually deactivated (seat freed) via Settings.", _options.Notifications.AdminAlertEmail,
                    default, deviceKey);
            }
            await _license.DeactivateAsync();
            LicenseMessage = "Deactivated — this device's seat has been freed.";
            RaiseLicenseChanged();
        }
        catch (Exception ex)
        {
            LicenseMessage = "Deactivate failed: " + ex.Message;
        }
        finally
        {
            LicenseBusy = false;
        }
    }

    [RelayCommand]
    private void GetPro()
    {
        try
        {
            // Shell execution lets Windows open the configured purchase address with its default
            // handler. A failure to launch is shown in the licence message instead of being
            // thrown.
            Process.Start(new ProcessStartInfo(_options.Licensing.PurchaseUrl) { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            LicenseMessage = "Couldn't open the page: " + ex.Message;
        }
    }

    /// <summary>
    /// Returns null whenever the tour is inactive or the index is outside the step list.
    /// TourProgress is one-based, so index 0 of 5 steps shows "1 / 5". On the last step the Next
    /// button reads "Done".
    /// </summary>
    public TourStep? CurrentTourStep => TourActive && TourIndex >= 0 && TourIndex < _tour.Count ? _tour[TourIndex] : null;
    public string TourProgress => $"{TourIndex + 1} / {_tour.Count}";
    public bool TourCanBack => TourIndex > 0;
    public string TourNextLabel => TourIndex < _tour.Count - 1 ? "Next" : "Done";

    /// <summary>
    /// These four properties are computed from TourIndex, TourActive and _tour, so they must be
    /// raised whenever any of those changes.
    /// </summary>
    private void RaiseTourChanged()
    {
        OnPropertyChanged(nameof(CurrentTourStep));
        OnPropertyChanged(nameof(TourProgress));
        OnPropertyChanged(nameof(TourCanBack));
        OnPropertyChanged(nameof(TourNextLabel));
    }

    [RelayCommand]
    private void StartTour()
    {
        // Assumes the tour has at least one step; _tour[0] throws on an empty list. Each step also
        // switches SelectedSection so the part of the window it describes is on screen.
        TourIndex = 0;
        TourActive = true;
        SelectedSection = _tour[0].Section;
    }

    [RelayCommand]
    private void TourNext()
    {
        // On the last step, Next acts as Done and ends the tour instead of moving past the end.
        // With 5 steps, pressing Next at index 4 ends the tour.
        if (TourIndex >= _tour.Count - 1)
        {
            EndTour();
            return;
        }
        TourIndex++;
        SelectedSection = _tour[TourIndex].Section;
    }

    [RelayCommand]
    private void TourBack()
    {
        // Does nothing on the first step, matching TourCanBack being false there.
        if (TourIndex <= 0)
        {
            return;
        }
        TourIndex--;
        SelectedSection = _tour[TourIndex].Section;
    }

    [RelayCommand]
    private void SkipTour() => EndTour();

    private void EndTour()
    {
        // Both Skip and Done record TourSeen. The settings are loaded fresh and then saved, so the
        // other stored choices are written back with it.
        TourActive = false;
        var settings = UiSettings.Load();
        settings.TourSeen = true;
        settings.Save();
    }

    /// <summary>
    /// A failure to change the auto-start registration is only logged, never shown or rethrown, so
    /// the calling flow carries on.
    /// </summary>
    private async Task SetStartupAsync(bool value)
    {
        try
        {
            await StartupManager.SetEnabledAsync(value);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to update Windows sign-in auto-start registration");
        }
    }

    [RelayCommand]
    private void OpenDocumentation()
    {
        try
        {
            Process.Start(new ProcessStartInfo(DocumentationUrl) { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            SettingsMessage = "Couldn't open documentation: " + ex.Message;
        }
    }

    /// <summary>The API's Swagger page (<c>&lt;ApiBaseUrl&gt;/swagger</c>).</summary>
    public string SwaggerUrl => ApiBaseUrl + "/swagger";

    [RelayCommand]
    private void OpenSwagger()
    {
        try
        {
            Process.Start(new ProcessStartInfo(SwaggerUrl) { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            SettingsMessage = "Couldn't open Swagger: " + ex.Message;
        }
    }

    [RelayCommand]
    private void OpenDataFolder()
    {
        try
        {
            // The folder is created first, so opening it doesn't fail just because nothing has
            // been written there yet.
            Directory.CreateDirectory(DaltedorPaths.MachineData);
            Process.Start(new ProcessStartInfo(DaltedorPaths.MachineData) { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            SettingsMessage = "Couldn't open the data folder: " + ex.Message;
        }
    }

    /// <summary>
    /// Uploads the logs first and turns the outcome into the last line of the ticket text, so a
    /// failed upload still opens a ticket. The details are written into a temporary HTML page whose
    /// onload handler submits a POST form, so they travel in the request body. The page is then
    /// opened with the shell's default handler.
    /// </summary>
    [RelayCommand]
    private async Task GetHelp()
    {
        DiagnosticsMessage = "Sending logs to Northwind and opening a support ticket…";
        string logResult;
        try
        {
            var (ok, _, error) = await _api.SendDiagnosticsAsync();
            logResult = ok
                ? "Logs: sent to Northwind with this ticket."
                : "Logs: could not be sent (" + (error ?? "offline") + ").";
        }
        catch (Exception ex)
        {
            logResult = "Logs: could not be sent (" + ex.Message + ").";
        }

        // The card-lock message wins over the time zone warning. With neither, the subject is the
        // generic help request and no Status line is added.
        string problem = !string.IsNullOrEmpty(CardLockedMessage) ? CardLockedMessage
                       : !string.IsNullOrEmpty(TimeZoneWarning) ? TimeZoneWarning
                       : string.Empty;
        // Falls back to "?" when the running executable reports no file version.
        string version = FileVersionInfo.GetVersionInfo(Environment.ProcessPath ?? string.Empty).FileVersion ?? "?";
        // With a problem and AmountLocked set on a PC named TILL1, the subject reads "PELTANIX
        // ESDC: card locked on TILL1".
        string subject = string.IsNullOrEmpty(problem) ? "PELTANIX ESDC help request" : "PELTANIX ESDC: " + (AmountLocked ? "card locked" : "problem") + " on " + Environment.MachineName;
        // The blank lines at the top leave room for the merchant's own description above the block
        // that is filled in automatically.
        string body =
            "Describe what happened (and what you were doing):\n\n\n" +
            "---- Filled in automatically by PELTANIX ESDC ----\n" +
            "Computer: " + Environment.MachineName + "\n" +
            "Card: " + (string.IsNullOrEmpty(CardUid) ? "none" : CardUid) + "\n" +
            "Version: " + version + "\n" +
            $"Time: {DateTime.Now:yyyy-MM-dd HH:mm} (Fiji)\n" +
            (string.IsNullOrEmpty(problem) ? string.Empty : "Status: " + problem + "\n") +
            logResult;
        // Trimmed so a missing card UID doesn't leave a trailing space; with no card this gives
        // "ESDC TILL1".
        string portalRef = ("ESDC " + Environment.MachineName + " " + CardUid).Trim();

        // Build a page that posts the details to the support portal as soon as the browser opens it.
        string page =
            "<!doctype html><html><head><meta charset=\"utf-8\"><title>Opening Northwind Support…</title></head>" +
            "<body onload=\"document.forms[0].submit()\" style=\"font-family:Segoe UI,sans-serif;padding:24px\">" +
            "<p>Opening Northwind Support…</p>" +
            "<form method=\"post\" action=\"https://support.northwind.example/tickets/prefill\">" +
            "<input type=\"hidden\" name=\"category\" value=\"peltanix-esdc\">" +
            "<input type=\"hidden\" name=\"subject\" value=\"" + Attr(subject) + "\">" +
            "<textarea name=\"body\" style=\"display:none\">" + Attr(body) + "</textarea>" +
            "<input type=\"hidden\" name=\"ref\" value=\"" + Attr(portalRef) + "\">" +
            "<noscript><button type=\"submit\">Continue to Northwind Support</button></noscript>" +
            "</form></body></html>";

        try
        {
            // The fixed file name means each help request overwrites the previous page. UTF-8
            // without a byte order mark matches the charset declared in the page.
            var path = Path.Combine(Path.GetTempPath(), "peltanix-esdc-get-help.html");
            File.WriteAllText(path, page, new UTF8Encoding(false));
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            DiagnosticsMessage = "A support ticket has opened in your browser with your details filled in. Add a note and press Submit.";
        }
        catch (Exception ex)
        {
            DiagnosticsMessage = "Couldn't open the browser (" + ex.Message + "). Go to support.northwind.example to contact Northwind Support.";
        }
    }

    [RelayCommand]
    private async Task SendLogsToDefy()
    {
        DiagnosticsMessage = "Sending logs to Northwind…";
        try
        {
            var (ok, parts, error) = await _api.SendDiagnosticsAsync();
            // The part count is pluralised, giving "1 part" or "3 parts". The computer name is
            // shown so support can match the upload to this PC.
            DiagnosticsMessage = ok
                ? $"Logs sent to Northwind support ({parts} part{(parts == 1 ? "" : "s" )}). Let them know your computer name: {Environment.MachineName}."
                : $"Logs were not sent: {error ?? "unknown error"}";
        }
        catch (Exception ex)
        {
            DiagnosticsMessage = "Logs were not sent: " + ex.Message;
        }
    }

    [RelayCommand]
    private void ExportLogs()
    {
        try
        {
            string sourceFolder = DaltedorPaths.Logs;
            // Returns before the dialog when the folder is missing or holds no files, so the user
            // is never asked for a destination with nothing to zip.
            if (!Directory.Exists(sourceFolder) || !Directory.EnumerateFiles(sourceFolder).Any())
            {
                SettingsMessage = "No log files to export yet.";
                return;
            }

            var dialog = new SaveFileDialog
            {
                Title = "Export PELTANIX ESDC logs",
                FileName = $"peltanix-esdc-logs-{DateTime.Now:yyyyMMdd-HHmmss}.zip",
                Filter = "Zip archive (*.zip)|*.zip",
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
            };
            // Cancelling the dialog returns without any message.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            LogExporter.ZipLogs(sourceFolder, dialog.FileName);
            SettingsMessage = "Logs exported to " + dialog.FileName;
            // After zipping, the folder that holds the new archive is opened.
            Process.Start(new ProcessStartInfo(Path.GetDirectoryName(dialog.FileName)!) { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            SettingsMessage = "Log export failed: " + ex.Message;
        }
    }

    [RelayCommand]
    private void OpenLogsFolder()
    {
        try
        {
            Directory.CreateDirectory(DaltedorPaths.Logs);
            Process.Start(new ProcessStartInfo(DaltedorPaths.Logs) { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            SettingsMessage = "Couldn't open the logs folder: " + ex.Message;
        }
    }

    [RelayCommand]
    private void RefreshReaders()
    {
        try
        {
            // Skip virtual/remote reader sources.
            var cards = _cardService.DiscoverCards().Where(c => !VirtualReaders.IsVirtual(c.ReaderName)).ToList();
            Readers = new ObservableCollection<string>(cards.Select(c => c.ReaderName));
            string? saved = UiSettings.Load().SelectedReader;
            // The selection falls back in order: the saved reader if it is still attached, then
            // the first reader with a card present, then the first reader. It is null when no
            // reader is found.
            SelectedReader = (saved is not null && Readers.Contains(saved))
                ? saved
                : cards.FirstOrDefault(c => c.CardPresent)?.ReaderName ?? Readers.FirstOrDefault();
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Reader refresh failed");
        }
    }

    [RelayCommand]
    private void GoTo(string? section)
    {
        // The section arrives as a string command parameter; null or non-numeric text selects
        // section 0.
        SelectedSection = int.TryParse(section, out int index) ? index : 0;
    }

    // ------------------------------------------------------------------
    // JSON helpers.
    // ------------------------------------------------------------------

    private static string Str(JsonElement e, string prop, string fallback = "") =>
        e.ValueKind == JsonValueKind.Object && e.TryGetProperty(prop, out JsonElement v) && v.ValueKind is not JsonValueKind.Null
            ? v.ValueKind == JsonValueKind.String ? v.GetString() ?? fallback : v.ToString()
            : fallback;

    /// <summary>
    /// True only for a JSON true literal. False, the string "true", a missing property or a
    /// non-object element all give false.
    /// </summary>
    private static bool Bool(JsonElement e, string prop) =>
        e.ValueKind == JsonValueKind.Object && e.TryGetProperty(prop, out JsonElement v) && v.ValueKind == JsonValueKind.True;

    /// <summary>
    /// Missing, non-numeric or non-object input gives 0, so an absent value can't be told apart
    /// from a real zero.
    /// </summary>
    private static decimal Dec(JsonElement e, string prop) =>
        e.ValueKind == JsonValueKind.Object && e.TryGetProperty(prop, out JsonElement v) && v.TryGetDecimal(out decimal d) ? d : 0;

    /// <summary>
    /// Like Dec, but it also gives 0 when the number has a fraction or is outside the Int32 range,
    /// such as 2.5 or 3000000000.
    /// </summary>
    private static int Int(JsonElement e, string prop) =>
        e.ValueKind == JsonValueKind.Object && e.TryGetProperty(prop, out JsonElement v) && v.TryGetInt32(out int i) ? i : 0;

    /// <summary>
    /// Any failure, including a null or non-JSON body, gives a default element whose ValueKind is
    /// Undefined. The helpers above treat that as missing and return their fallbacks.
    /// </summary>
    private static JsonElement TryParse(string body)
    {
        try
        {
            return JsonSerializer.Deserialize<JsonElement>(body);
        }
        catch
        {
            return default;
        }
    }

    /// <summary>
    /// Condenses an error response to one line. A modelState array becomes space-separated
    /// "property[error/error]" entries, such as "Tin[Required] Amount[TooLarge]". Otherwise the
    /// message field is used, and anything else falls back to the raw body cut to 200 characters.
    /// </summary>
    private static string Summarize(string body)
    {
        try
        {
            using var doc = JsonDocument.Parse(body);
            // A root or array entry that isn't a JSON object makes TryGetProperty throw, which
            // ends in the raw-body fallback below.
            if (doc.RootElement.TryGetProperty("modelState", out JsonElement ms) && ms.ValueKind == JsonValueKind.Array)
            {
                var sb = new StringBuilder();
                foreach (JsonElement err in ms.EnumerateArray())
                {
                    string prop = err.TryGetProperty("property", out JsonElement p) ? p.GetString()! : "?";
                    string why = err.TryGetProperty("errors", out JsonElement errs) && errs.ValueKind == JsonValueKind.Array
                        ? string.Join("/", errs.EnumerateArray().Select(x => x.GetString()))
                        : "?";
                    sb.Append($"{prop}[{why}] ");
                }
                return sb.ToString().Trim();
            }
            if (doc.RootElement.TryGetProperty("message", out JsonElement msg))
            {
                return msg.GetString() ?? body;
            }
        }
        catch
        {
            // Fall back to a trimmed raw body below.
        }
        return body.Length <= 200 ? body : body[..200];
    }

    private void RefreshSetupState()
    {
        // Recheck at most every 10 s; the smart-card service query runs off the calling thread.
        if (DateTime.UtcNow - _setupCheckedUtc < TimeSpan.FromSeconds(10)) return;
        _setupCheckedUtc = DateTime.UtcNow;
        // The time zone check runs inline. The service flag is written later from a worker thread,
        // so a read straight after this call may still see the previous value.
        _isFijiTime = SystemSetup.IsFijiTime();
        _ = Task.Run(() => _smartCardRunning = SystemSetup.IsSmartCardServiceRunning());
    }

    [RelayCommand]
    private async Task SetFijiTime()
    {
        SetupBusy = true;
        try
        {
            // Storing the fix's own result and resetting the timestamp stops RefreshSetupState
            // from re-querying for the next 10 seconds. Exceptions are not caught here; only
            // SetupBusy is reset.
            _isFijiTime = await SystemSetup.SetFijiTimeAsync();
            _setupCheckedUtc = DateTime.UtcNow;
            UpdateHero();
        }
        finally
        {
            SetupBusy = false;
        }
    }

    [RelayCommand]
    private async Task FixSmartCard()
    {
        SetupBusy = true;
        try
        {
            // Like SetFijiTime, this stores the fix's result directly and stamps the check time,
            // so UpdateHero reflects the result at once.
            bool running = await SystemSetup.FixSmartCardServiceAsync();
            _smartCardRunning = running;
            _setupCheckedUtc = DateTime.UtcNow;
            UpdateHero();
        }
        finally
        {
            SetupBusy = false;
        }
    }

    [RelayCommand]
    private async Task AddDefenderExclusion()
    {
        // The exclusion path is shown in both outcomes, so it can be passed to an administrator
        // when the prompt fails.
        DiagnosticsMessage = "Asking Windows for permission to add the exclusion…";
        bool added = await SystemSetup.AddDefenderExclusionAsync();
        DiagnosticsMessage = added
            ? "Added to Microsoft Defender's exclusions: " + SystemSetup.DefenderExclusionPath
            : "The exclusion wasn't added (the administrator prompt was cancelled, or your organisation manages Defender). Ask your IT team to exclude: " + SystemSetup.DefenderExclusionPath;
    }

    /// <summary>The free-limit state, cached for 5 seconds so frequent bindings don't re-query it
    /// constantly.</summary>
    private FreeLimitStatus FreeStatus()
    {
        // With no gate, the cached value is always returned unchanged.
        if (_licenseGate is null || DateTime.UtcNow - _freeStatusAtUtc < TimeSpan.FromSeconds(5))
        {
            return _freeStatus;
        }
        // The timestamp is set before the query, so a query that throws is not retried for 5
        // seconds either.
        _freeStatusAtUtc = DateTime.UtcNow;
        try
        {
            _freeStatus = _licenseGate.StatusFor(Tin, ApiEndpoint);
        }
        catch
        {
            _freeStatus = FreeLimitStatus.Ok; // fail open
        }
        return _freeStatus;
    }

    /// <summary>
    /// Syncs the counted turnover, re-checks the license, then refreshes the free-limit state
    /// and the hero banner.
    /// </summary>
    [RelayCommand]
    private async Task CheckFreeLimitNow()
    {
        HeroSubtitle = "Contacting Northwind…";
        try
        {
            // Both calls share one try block, so a sync failure also skips the licence renewal.
            // Without a sync service, only the licence is renewed.
            if (_turnoverSync is not null)
            {
                await _turnoverSync.SyncNowAsync();
            }
            await _license.RenewAsync();
        }
        catch
        {
            // Nothing reachable — keep the existing state.
        }
        // MinValue makes FreeStatus query the gate on its next call, instead of returning a value
        // up to 5 seconds old.
        _freeStatusAtUtc = DateTime.MinValue;
        UpdateHero();
    }
}
