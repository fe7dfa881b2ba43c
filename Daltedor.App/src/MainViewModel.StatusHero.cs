/*
 * Turns card, PIN, tax-authority, audit, free-edition and helper-health state held elsewhere in
 * this partial class into status-chip texts and states, plus one headline with at most one
 * matching action button. UpdateHero writes these values once per call rather than binding to
 * their inputs, so it must run again whenever an input changes. The two commands copy the program
 * folder path and re-run the helper check; the helper check then rebuilds the headline.
 * RecentInvoices holds the ledger rows, and HasRecentInvoices is computed from its count.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Daltedor.Api;
using Daltedor.Core.Metering;
using Daltedor.Licensing;

namespace Daltedor.App;

/// <summary>
/// Drives the ESDC main window: a live status page while the signing service runs (card, PIN, audit, TaxCore
/// connectivity, amount usage) and a ledger of recently signed invoices.
/// </summary>
public partial class MainViewModel : ObservableObject
{
    /// <summary>Where the XPOS ESDC program files live — shown so it can be sent to the IT team.</summary>
    public string AppFolder => NativeHelperHealthService.AppFolder;

    /// <summary>
    /// Replaces only the subtitle and leaves HeroState and HeroTitle as they were. The next
    /// UpdateHero overwrites it. If the clipboard call throws, the subtitle stays unchanged.
    /// </summary>
    [RelayCommand]
    private void CopyAppFolder()
    {
        try
        {
            System.Windows.Clipboard.SetText(AppFolder);
            HeroSubtitle = $"Copied: {AppFolder}. Send it to your IT team, then click Check again.";
        }
        catch
        {
            // Clipboard can be unavailable on a locked session; the path is on screen regardless.
        }
    }

    [RelayCommand]
    private async Task CheckHelperAgain()
    {
        // When _helperHealth is null no check runs, but the headline is still rebuilt. The rebuild
        // comes after the await so it reads the fresh helper state.
        if (_helperHealth is not null) await _helperHealth.CheckNowAsync();
        UpdateHero();
    }

    public ObservableCollection<SignedInvoiceVm> RecentInvoices { get; }

    /// <summary>True while the ledger has rows to show — drives the table / empty-state visibility.</summary>
    public bool HasRecentInvoices => RecentInvoices.Count > 0;

    private void UpdateHero()
    {
        void Set(string state, string title, string subtitle)
        {
            HeroState = state;
            HeroTitle = title;
            HeroSubtitle = subtitle;
        }

        // A card counts as present only when CardUid is non-empty and not the dash placeholder. A
        // CardUid of "—" makes the card chip read "Not found" and sets the PIN chip to Idle.
        var hasCard = !string.IsNullOrEmpty(CardUid) && CardUid != "—";

        // Status strip chips: Card · PIN · FRCS connectivity · audit.
        ChipCardText = !hasCard ? "Not found"
            : AmountLocked ? "Full"
            : $"In reader · {CardUid}";
        ChipCardState = !hasCard ? "Error" : AmountLocked ? "Error" : "Ok";
        ChipPinText = !hasCard ? "—" : PinRequired ? "Required" : "Verified";
        ChipPinState = !hasCard ? "Idle" : PinRequired ? "Warn" : "Ok";
        // Online takes precedence over offline, and when neither is set the chip reads "Checking…"
        // with the Idle state. For example, offline with AuditQueued 3 reads "Offline · 3
        // waiting".
        ChipFrcsText = TaxCoreOnline ? "Online"
            : TaxCoreOffline ? (AuditQueued > 0 ? $"Offline · {AuditQueued} waiting" : "Offline")
            : "Checking…";
        ChipFrcsState = TaxCoreOnline ? "Ok" : TaxCoreOffline ? "Warn" : "Idle";
        // An audit in progress outranks every other case. AmountUsed at or below zero reads "Up to
        // date" even when invoices are queued. Only the in-progress case gives Warn.
        ChipAuditText = AuditInProgress ? "Waiting for FRCS proof"
            : AmountUsed <= 0 ? "Up to date"
            : AuditQueued > 0 ? "Sending invoices"
            : "Monitoring";
        ChipAuditState = AuditInProgress ? "Warn" : "Ok";

        HeroShowsAudit = false;
        // With no card the free limit is treated as Ok, so a PC without a card never shows a
        // free-edition pause. A null DaysLeft becomes 0 days.
        var status = hasCard ? FreeStatus() : FreeLimitStatus.Ok;
        var freeDays = status.DaysLeft(DateTime.UtcNow) ?? 0;
        // Any reason other than Turnover gets the no-contact text.
        var freeReason = status.Reason == FreeLimitReason.Turnover
            ? $"TIN {Tin} is over the FJ$100,000 Free edition limit this year (FJ${status.Turnover:N2} across all PCs). Activate ESDC Pro to keep selling."
            : $"This PC hasn't reached Lumora for over {FreeEditionRules.NoContactLimit.TotalDays:N0} days, so its sales can't be counted. Connect it to the internet (allow sls.lumora.example).";

        // The pill only appears for the reason it points at — a turnover block gets no check-in button, and vice versa.
        var showGetPro = status.State != FreeLimitState.Ok && status.Reason == FreeLimitReason.Turnover;
        var showCheckNow = status.State != FreeLimitState.Ok && status.Reason == FreeLimitReason.NoContact;

        // Invoices still sign without the helper but cannot be sent — surface that with a fix card.
        var helperState = _helperHealth?.State ?? NativeHelperState.Unknown;
        var helperProblem = helperState is NativeHelperState.Missing or NativeHelperState.Blocked;
        // Every action flag is cleared before the checks below, so only the branch that returns
        // can turn its button back on. This keeps a button from an earlier call from lingering.
        HeroShowsFixSmartCard = false;
        HeroShowsSetFiji = false;
        HeroShowsHelperFix = false;
        HeroShowsCheckNow = false;
        HeroShowsGetPro = false;
        RefreshSetupState();

        // This is set before any early return, so the PIN prompt can appear under a different
        // headline, such as the security-software one.
        HeroShowsPin = ApiOnline && hasCard && !AmountLocked && PinRequired;

        // Checks run in priority order and the first match returns: service not up, time zone,
        // Smart Card service, no card, card full, free edition blocked, helper problem, PIN,
        // free-edition warning, offline, and finally ready.
        if (!ApiOnline)
        {
            Set("Warn", "Starting…", "The signing service is starting up.");
            return;
        }

        if (!_isFijiTime)
        {
            HeroShowsSetFiji = true; // contextual Set button (no administrator needed)
            Set("Error", "Set this PC's time zone to Fiji",
                "FRCS requires Fiji time on every invoice. Click Set to Fiji; no administrator is needed.");
            return;
        }

        // Only a false reading shows the Fix button; any other value falls through to the plain
        // insert-card message.
        if (!hasCard && _smartCardRunning == false)
        {
            HeroShowsFixSmartCard = true; // contextual Fix button (Windows asks for admin once)
            Set("Error", "The Windows Smart Card service isn't running",
                "XPOS ESDC can't see the card reader until it runs. Click Fix (Windows asks for an administrator), then insert the card.");
            return;
        }

        if (!hasCard)
        {
            Set("Error", "Insert the FRCS fiscal card",
                "No card was found in the reader. Sales are refused until the card is inserted."
                + (helperProblem ? " Security software is also blocking part of XPOS ESDC; you'll see how to fix it once the card is in." : string.Empty));
            return;
        }

        if (AmountLocked)
        {
            HeroShowsAudit = true;
            Set("Error", "Card full: an audit is needed",
                "The card reached its unaudited limit and refuses new sales until FRCS confirms an audit (usually 1–10 minutes online).");
            return;
        }

        // A block outranks the helper and PIN checks, while a free-edition warning is checked only
        // after them.
        if (status.State == FreeLimitState.Blocked)
        {
            HeroShowsGetPro = showGetPro;
            HeroShowsCheckNow = showCheckNow;
            Set("Error", "Free edition: new sales are paused", $"{freeReason} Refunds, copies and training invoices still work.");
            return;
        }

        if (helperProblem)
        {
            HeroShowsHelperFix = true;
            Set("Error", "Security software is blocking part of XPOS ESDC",
                $"Invoices still sign, but they can't be sent to FRCS. Ask your IT team to allow this folder in your antivirus: {AppFolder}");
            return;
        }

        if (PinRequired)
        {
            Set("Warn", "Enter the card PIN to start signing",
                "The card was inserted or the app restarted. Sales are refused until the PIN is entered here or by the POS.");
            return;
        }

        if (status.State == FreeLimitState.Warning)
        {
            HeroShowsGetPro = showGetPro;
            HeroShowsCheckNow = showCheckNow;
            // A freeDays of 0 or 1 both read "tomorrow"; 5 reads "in 5 days".
            Set("Warn", freeDays <= 1 ? "Free edition: sales stop tomorrow" : $"Free edition: sales stop in {freeDays} days", freeReason);
            return;
        }

        if (TaxCoreOffline)
        {
            Set("Warn", "Signing offline",
                "No internet. Invoices are still signed and printed; they're sent to FRCS automatically when the connection is back.");
            return;
        }

        var environment = EnvironmentBadge;
        // The environment suffix is added only when the badge is non-empty. For example, a badge
        // of "Test" adds " · test environment".
        Set("Ok", "Ready to sign", $"The POS can fiscalize invoices{(environment is { Length: > 0 } ? $" · {environment.ToLowerInvariant()} environment" : string.Empty)} · card {CardUid}.");
    }
}
