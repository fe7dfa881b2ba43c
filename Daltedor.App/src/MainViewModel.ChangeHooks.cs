/*
 * Reacts to property changes on the main view model. Each change hook either re-raises
 * notifications for derived display properties, saves the new choice to the UI settings, or starts
 * a follow-up action such as running a report, refreshing history or refreshing status. The
 * preference hooks all follow one pattern: load the settings, change one field, save, then
 * describe the result in SettingsMessage. The observable fields declared here hold the banner,
 * status chip, tour, diagnostics and setup state that other members set.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Daltedor.Core.Audit;

namespace Daltedor.App;

public partial class MainViewModel : ObservableObject
{
    /// <summary>
    /// Goes back to page one before rebuilding, so the filtered ledger doesn't open on a page the
    /// new search may no longer have.
    /// </summary>
    partial void OnInvoiceSearchChanged(string value) { InvoicePage = 1; BuildInvoiceLedger(); }

    partial void OnSelectedTimeZoneChanged(TimeZoneInfo value)
    {
        // A null selection falls back to the local zone, so the clock properties always have a
        // zone to format with.
        _displayTz = value ?? TimeZoneInfo.Local;
        var s = UiSettings.Load();
        // Writes only when the id differs, so re-applying the stored zone doesn't cause a settings
        // save.
        if (s.TimeZoneId != _displayTz.Id) { s.TimeZoneId = _displayTz.Id; s.Save(); }
        // These three displays are computed from _displayTz, so they are notified only after it is
        // updated.
        OnPropertyChanged(nameof(DaltedorClockDisplay));
        OnPropertyChanged(nameof(DaltedorDateDisplay));
        OnPropertyChanged(nameof(DaltedorZoneLabel));
    }

    partial void OnSelectedSectionChanged(int value)
    {
        // The report runs on entering section 3 only when it is idle or failed, so revisiting the
        // section doesn't restart a finished or running report. Sections 0 and 2 refresh history
        // on every visit.
        if (value == 3 && ReportState is "Idle" or "Error") RunReport();
        if (value == 0 || value == 2) RefreshHistory();
    }

    [ObservableProperty]
    private string _seatPickerMessage;

    [ObservableProperty]
    private bool _tourActive;

    [ObservableProperty]
    private int _tourIndex;

    [ObservableProperty]
    private bool _sendDiagnosticsEnabled;

    [ObservableProperty]
    private string _diagnosticsMessage;

    partial void OnSelectedReaderChanged(string value)
    {
        // The shared reader selection is updated before the status refresh, so that refresh uses
        // the new reader.
        _readerSelection.SelectedReader = value;
        var ui = UiSettings.Load();
        if (!string.Equals(ui.SelectedReader, value, StringComparison.Ordinal))
        { ui.SelectedReader = value; ui.Save(); }
        RefreshStatusAsync();
    }


    [ObservableProperty]
    private string _heroTitle;

    [ObservableProperty]
    private string _heroSubtitle;

    [ObservableProperty]
    private string _heroState;

    [ObservableProperty]
    private bool _heroShowsAudit;

    [ObservableProperty]
    private bool _heroShowsPin;

    [ObservableProperty]
    private bool _heroShowsHelperFix;

    [ObservableProperty]
    private bool _heroShowsGetPro;

    [ObservableProperty]
    private bool _heroShowsCheckNow;

    [ObservableProperty]
    private bool _heroShowsSetFiji;

    [ObservableProperty]
    private bool _heroShowsFixSmartCard;

    [ObservableProperty]
    private bool _setupBusy;

    partial void OnApiOnlineChanged(bool value) => OnPropertyChanged(nameof(ConnectionText));

    partial void OnCardUidChanged(string value) => OnPropertyChanged(nameof(CardText));

    partial void OnPinRequiredChanged(bool value)
    {
        OnPropertyChanged(nameof(PinVerified));
        OnPropertyChanged(nameof(PinStatusText));
    }

    partial void OnAuditRequiredChanged(bool value) => OnPropertyChanged(nameof(AuditRequiredText));

    partial void OnPinTriesLeftChanged(int value) => OnPropertyChanged(nameof(PinTriesDisplay));

    partial void OnTaxGroupIdChanged(int value) => OnPropertyChanged(nameof(TaxRatesProvisioned));

    [ObservableProperty]
    private string _chipCardText;

    [ObservableProperty]
    private string _chipCardState;

    [ObservableProperty]
    private string _chipPinText;

    [ObservableProperty]
    private string _chipPinState;

    [ObservableProperty]
    private string _chipFrcsText;

    [ObservableProperty]
    private string _chipFrcsState;

    [ObservableProperty]
    private string _chipAuditText;

    [ObservableProperty]
    private string _chipAuditState;
    /// <summary>
    /// Starts as the local zone and is replaced when a time zone is selected.
    /// </summary>
    private TimeZoneInfo _displayTz = TimeZoneInfo.Local;

    partial void OnApiEndpointChanged(string value) => OnPropertyChanged(nameof(EnvironmentBadge));

    partial void OnIssuerOrgChanged(string value) { OnPropertyChanged(nameof(IssuerDisplay)); OnPropertyChanged(nameof(EnvironmentBadge)); }

    partial void OnIssuerNameChanged(string value) => OnPropertyChanged(nameof(EnvironmentBadge));

    partial void OnIssuerCountryChanged(string value) => OnPropertyChanged(nameof(IssuerDisplay));

    partial void OnSelectedReportPeriodChanged(string value)
    {
        // Exactly one pill matches the chosen label and is marked selected. All the others are
        // cleared.
        foreach (var pill in ReportPeriodPills) pill.IsSelected = pill.Label == value;
        OnPropertyChanged(nameof(IsCustomReportPeriod));
        RunReport();
    }

    /// <summary>
    /// Date edits trigger a report only under the custom period. Changing them while a preset
    /// period is active does nothing.
    /// </summary>
    partial void OnReportCustomFromChanged(DateTime? value) { if (IsCustomReportPeriod) RunReport(); }

    partial void OnReportCustomToChanged(DateTime? value) { if (IsCustomReportPeriod) RunReport(); }

    partial void OnAuditBusyChanged(bool value) => UpdateLocalExportGate();

    partial void OnAuditInProgressChanged(bool value) => OnPropertyChanged(nameof(ShowAuditInProgressBanner));

    /// <summary>
    /// The audit-in-progress banner also depends on this message, so it is notified together with
    /// HasCardLockedMessage.
    /// </summary>
    partial void OnCardLockedMessageChanged(string value)
    {
        OnPropertyChanged(nameof(HasCardLockedMessage));
        OnPropertyChanged(nameof(ShowAuditInProgressBanner));
    }

    partial void OnTimeZoneWarningChanged(string? value) => OnPropertyChanged(nameof(HasTimeZoneWarning));

    partial void OnSelectedAuditDriveChanged(RemovableVolumeInfo? value)
    {
        // If the drive is cleared while a serial is still saved, only the status text is updated.
        // The remembered drive is kept rather than erased.
        if (value is null && UiSettings.Load().SelectedAuditDriveSerial is not null)
        { OnPropertyChanged(nameof(AuditDriveStatus)); return; }
        // The shared selection, saved serial and saved label change together, so they can't
        // disagree after a restart.
        _auditDriveSelection.SelectedVolumeSerial = value?.Serial;
        var s = UiSettings.Load();
        s.SelectedAuditDriveSerial = value?.Serial;
        s.SelectedAuditDriveLabel = value?.Display;
        s.Save();
        OnPropertyChanged(nameof(AuditDriveStatus));
    }

    partial void OnHistoryPageChanged(int value)
    {
        // The page's rows are shown first, then the page text and the previous/next availability
        // are updated for the new page.
        ShowHistoryPage();
        OnPropertyChanged(nameof(HistoryPageInfo));
        OnPropertyChanged(nameof(CanPrevHistory));
        OnPropertyChanged(nameof(CanNextHistory));
    }

    partial void OnGuardEnabledChanged(bool value)
    {
        // The suppression flag lets code set GuardEnabled without writing the setting again. If
        // the write fails, the toggle keeps its new value and only the message reports the error.
        if (_suppressGuardToggle) return;
        try
        {
            AppSettingsWriter.SetCardSafetyGuard(value);
            SettingsMessage = value
                ? "Amount guard ENABLED (blocks signing near the SE limit). Restart to apply."
                : "Amount guard DISABLED (signing allowed up to the SE hard limit). Restart to apply.";
        }
        catch (Exception ex) { SettingsMessage = "Couldn't save the guard setting: " + ex.Message; }
    }

    partial void OnAutoStartEnabledChanged(bool value)
    {
        // The preference is saved before the startup registration begins, so the setting is stored
        // even if that registration fails.
        var s = UiSettings.Load();
        s.AutoStart = value;
        s.Save();
        SetStartupAsync(value);
        SettingsMessage = value ? "Auto-start on sign-in enabled." : "Auto-start on sign-in disabled.";
    }

    partial void OnStartMinimizedEnabledChanged(bool value)
    {
        var s = UiSettings.Load();
        s.StartMinimized = value;
        s.Save();
        SettingsMessage = value ? "Will start in the system tray." : "Will show the window at launch.";
    }

    partial void OnAutoPrintReceiptEnabledChanged(bool value)
    {
        var s = UiSettings.Load();
        s.AutoPrintReceipt = value;
        s.Save();
        SettingsMessage = value ? "Receipts will open automatically after signing." : "Auto-print disabled.";
    }
}
