/*
 * Backs the control panel's main window: it turns smart-card, license, connection and audit
 * services into bindable text, state flags and collections for a WPF view. The constructor fills
 * every bound value with a placeholder first. It then restores saved UI settings, routes service
 * events onto the UI dispatcher and starts two timers: a 5-second status poll and a half-second
 * tick that moves the clock and re-evaluates the export, import and hero gates. The invoice ledger
 * is always rebuilt in full from the in-memory history list, and the paging and filter commands
 * only move the page or the selection before rebuilding. The displayed DALTEDOR clock runs forward from
 * a card time baseline, and the endpoint properties describe loopback, LAN or public reachability,
 * with the public address looked up once in the background.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Daltedor.Api;
using Daltedor.Core;
using Daltedor.Core.Audit;
using Daltedor.Core.Metering;
using Daltedor.Core.Online;
using Daltedor.Core.Storage;
using Daltedor.Configuration;
using Daltedor.Licensing;
using Daltedor.SmartCard;
using System.Net.Http;
using System.Text.Json;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Extensions.Options;

namespace Daltedor.App;

public partial class MainViewModel : ObservableObject
{
    private readonly NativeHelperHealthService _helperHealth;
    private readonly LicenseGate _licenseGate;
    private readonly TurnoverSyncService _turnoverSync;
    private readonly ILogger<MainViewModel> _logger;
    private readonly LocalApiClient _api;
    private readonly IPinLockoutStore _pinLockout;
    private readonly ISmartCardService _cardService;
    private readonly ReaderSelection _readerSelection;
    private readonly AuditDriveSelection _auditDriveSelection;
    private readonly ITokenService _tokenService;
    private readonly DaltedorOptions _options;
    private readonly EsdcListener.Binding _binding;
    private readonly LicenseService _license;
    private readonly ITurnoverMeter _turnover;
    private readonly ITaxCoreConnectionStatus _taxCoreConnection;
    private readonly ITaxCoreReachability _taxCoreReachability;
    private readonly DefyAccountSignIn _signIn;

    public event Action<string, string>? NotificationRequested;

    public MainViewModel(
        LocalApiClient api,
        ISmartCardService cardService,
        ReaderSelection readerSelection,
        AuditDriveSelection auditDriveSelection,
        ITokenService tokenService,
        IOptions<DaltedorOptions> options,
        EsdcListener.Binding binding,
        LicenseService license,
        ITurnoverMeter turnover,
        ITaxCoreConnectionStatus taxCoreConnection,
        ITaxCoreReachability taxCoreReachability,
        DefyAccountSignIn signIn,
        IPinLockoutStore pinLockout,
        NativeHelperHealthService helperHealth,
        LicenseGate licenseGate,
        TurnoverSyncService turnoverSync,
        ILogger<MainViewModel> logger)
    {
        // Each pill pairs a label with a predicate over a signed invoice. "Sales" keeps
        // non-refunds whose type is Normal or Advance, the same test the day totals in the ledger
        // use. "All" starts selected, so the ledger opens unfiltered.
        InvoiceFilters = new ObservableCollection<InvoiceFilterVm>
        {
            new InvoiceFilterVm("All", _ => true) { IsSelected = true },
            new InvoiceFilterVm("Sales", i => !i.IsRefund && i.Type is "Normal" or "Advance"),
            new InvoiceFilterVm("Refunds", i => i.IsRefund),
            new InvoiceFilterVm("Copies", i => i.Type == "Copy"),
            new InvoiceFilterVm("Proforma", i => i.Type == "ProForma"),
            new InvoiceFilterVm("Training", i => i.Type == "Training"),
        };
        InvoiceDays = new ObservableCollection<InvoiceDayVm>();
        invoiceSearch = string.Empty;
        invoiceLedgerSummary = string.Empty;
        invoicePage = 1;
        invoicePageCount = 1;
        invoicePageInfo = string.Empty;
        _lastLicenseExpiryAlertUtc = DateTime.MinValue;
        _displayTz = TimeZoneInfo.Local;
        TimeZones = new ObservableCollection<TimeZoneInfo>(TimeZoneInfo.GetSystemTimeZones());
        readers = new ObservableCollection<string>();
        BuildNumber = FileVersionInfo.GetVersionInfo(Environment.ProcessPath ?? typeof(MainViewModel).Assembly.Location).FileVersion ?? "—";
        cardUid = "—";
        seVersion = "—";
        // Starts as required and unverified until a status refresh reports otherwise, so signing
        // is never shown as unlocked before the card has been read.
        pinRequired = true;
        // -1 is the "unknown" value that PinTriesDisplay turns into "Not supported"; any real
        // count is zero or more.
        pinTriesLeft = -1;
        statusUpdated = "never";
        gsc = string.Empty;
        availableLabels = new ObservableCollection<string>();
        businessName = "—";
        tin = "—";
        sellerAddress = "—";
        sellerLocation = "—";
        apiEndpoint = "—";
        certExpiry = "—";
        issuerOrg = string.Empty;
        issuerName = string.Empty;
        issuerCountry = string.Empty;
        pinMessage = "Enter the card PIN to unlock signing for this session.";
        SignedInvoices = new ObservableCollection<SignedInvoiceVm>();
        ReportPeriods = new ObservableCollection<string>
        {
            "Today", "Yesterday", "Last 7 days", "Last 30 days", "This month", "This year", "Custom",
        };
        ReportPeriodPills = new ObservableCollection<ReportPeriodVm>
        {
            new ReportPeriodVm("Today"),
            new ReportPeriodVm("Yesterday"),
            new ReportPeriodVm("Last 7 days") { IsSelected = true },
            new ReportPeriodVm("Last 30 days"),
            new ReportPeriodVm("This month"),
            new ReportPeriodVm("This year"),
            new ReportPeriodVm("Custom"),
        };
        selectedReportPeriod = "Last 7 days";
        reportStatus = string.Empty;
        reportRange = string.Empty;
        reportState = "Idle";
        reportError = string.Empty;
        reportItemsNote = string.Empty;
        // The custom range defaults to seven days back through today, matching the preselected
        // "Last 7 days" period.
        reportCustomFrom = DateTime.Today.AddDays(-7);
        reportCustomTo = DateTime.Today;
        ReportSummary = new ObservableCollection<ReportStat>();
        ReportByType = new ObservableCollection<CountTotalRow>();
        ReportByTransaction = new ObservableCollection<CountTotalRow>();
        ReportTaxes = new ObservableCollection<TaxRow>();
        ReportPayments = new ObservableCollection<CountTotalRow>();
        ReportItems = new ObservableCollection<ItemRow>();
        auditResult = "Runs one proof-of-audit cycle: submit packages → Start Audit → apply POA → reset amount.";
        auditLastStart = "—";
        auditNext = "—";
        auditPending = "No";
        cardLockedMessage = string.Empty;
        timeZoneWarning = string.Empty;
        remoteAuditState = "Monitoring";
        AuditHistory = new ObservableCollection<AuditEventVm>();
        taxRateRows = new ObservableCollection<TaxRateRow>();
        taxRatesSummary = "No tax rates loaded";
        taxResyncMessage = string.Empty;
        localAuditResult = string.Empty;
        localAuditResultTitle = string.Empty;
        localAuditResultKind = "Info";
        localExportAllowed = true;
        localExportButtonText = "Export packages + audit request";
        localExportHint = string.Empty;
        localExportState = "Ready";
        localImportHint = string.Empty;
        runAuditAllowed = true;
        runAuditButtonText = "Run audit now";
        runAuditHint = string.Empty;
        auditDrives = new ObservableCollection<RemovableVolumeInfo>();
        historyMessage = string.Empty;
        _historyAll = new List<SignedInvoiceVm>();
        historyPage = 1;
        selectedHistoryNumber = string.Empty;
        selectedHistoryJournal = string.Empty;
        journalStatus = string.Empty;
        defaultCashier = string.Empty;
        adminAlertEmail = string.Empty;
        settingsMessage = string.Empty;
        NetworkExposureOptions = new ObservableCollection<NetworkExposureOption>
        {
            new NetworkExposureOption(NetworkExposure.PcOnly, "This PC only  ·  loopback (recommended)"),
            new NetworkExposureOption(NetworkExposure.LocalNetwork, "Local network  ·  other PCs on your LAN"),
            new NetworkExposureOption(NetworkExposure.Public, "Public  ·  internet-facing (unauthenticated!)"),
        };
        licenseKeyInput = string.Empty;
        licenseMessage = string.Empty;
        turnoverNotice = string.Empty;
        _seatPickerMessage = string.Empty;
        AvailableSeats = new ObservableCollection<SeatOption>();
        _tour =
        [
            new TourStep(0, null, "Welcome to XPOS ESDC", "XPOS ESDC signs your invoices on the FRCS fiscal card and connects your POS to FRCS. Here's a two-minute tour; this is the menu."),
            new TourStep(0, null, "Home", "One look tells you whether the POS can sell right now: the card, the PIN, FRCS and the audit, plus what's waiting to be audited and your latest invoices."),
            new TourStep(1, "StatusPinCard", "Start with the PIN", "Enter the card PIN here once after the card goes in. It's kept for the session, so signing afterwards needs nothing more."),
            new TourStep(1, "StatusSeCard", "Everything comes from the card", "Your business details, TIN and the FRCS address are read from the fiscal card. Nothing to set up by hand."),
            new TourStep(2, null, "Invoices", "Every signed invoice from the last 30 days, by day. Filter by type, search, and click one to see or reprint the receipt."),
            new TourStep(3, null, "Reports", "Sales, refunds, tax and payments for any period, ready to export to Excel."),
            new TourStep(4, null, "Audit runs itself", "FRCS audits run automatically when the PC is online. No internet for a long time? Use the USB audit steps on the same screen."),
            new TourStep(5, "SettingsLicenseCard", "Free and Pro", "The Free edition covers FJ$100,000 of sales a year per TIN. Activate XPOS ESDC Pro here for no limit: enter a key or sign in with Lumora."),
            new TourStep(5, "SettingsTaxCard", "Tax rates", "The tax rates loaded from FRCS. Resync them here whenever FRCS changes them."),
            new TourStep(5, "SettingsNetworkCard", "Who can reach it", "Keep XPOS ESDC to this PC (recommended), or open it to other tills on your network."),
            new TourStep(5, null, "You're all set", "That's the tour. Replay it any time from About > Take a tour."),
        ];
        _diagnosticsMessage = string.Empty;
        _heroTitle = "Checking…";
        _heroSubtitle = string.Empty;
        _heroState = "Warn";
        _isFijiTime = true;
        _smartCardRunning = true;
        _setupCheckedUtc = DateTime.MinValue;
        _freeStatus = FreeLimitStatus.Ok;
        _freeStatusAtUtc = DateTime.MinValue;
        RecentInvoices = new ObservableCollection<SignedInvoiceVm>();
        _chipCardText = "—";
        _chipCardState = "Idle";
        _chipPinText = "—";
        _chipPinState = "Idle";
        _chipFrcsText = "—";
        _chipFrcsState = "Idle";
        _chipAuditText = "—";
        _chipAuditState = "Idle";

        _helperHealth = helperHealth;
        _licenseGate = licenseGate;
        _turnoverSync = turnoverSync;
        _api = api;
        _pinLockout = pinLockout;
        _cardService = cardService;
        _readerSelection = readerSelection;
        _auditDriveSelection = auditDriveSelection;
        _tokenService = tokenService;
        _options = options.Value;
        _logger = logger;
        _binding = binding;
        _license = license;
        _turnover = turnover;
        _taxCoreConnection = taxCoreConnection;
        _taxCoreReachability = taxCoreReachability;
        _signIn = signIn;

        // Dispatcher.Invoke runs the handler synchronously on the UI thread, so the thread that
        // raised the event waits until the bindings have updated. The null check on
        // Application.Current skips the update when no WPF application is running.
        _license.StateChanged += _ => Application.Current?.Dispatcher.Invoke(RaiseLicenseChanged);
        _license.Rejected += (_, status) => Application.Current?.Dispatcher.Invoke(() =>
        {
            // A 404 status is read as this device's seat being revoked; every other rejection
            // status gets the general invalid-license wording.
            var reason = status == 404
                ? "this device's seat was revoked"
                : "the license is no longer valid (expired, suspended, or revoked)";
            NotificationRequested?.Invoke("License demoted",
                "This device's ESDC Pro license was rejected — " + reason + ". Signing has reverted to Free-tier rules.");
        });

        // The saved reader and audit drive are restored here, before RefreshReaders and
        // RefreshAuditDrives run further down.
        _readerSelection.SelectedReader = UiSettings.Load().SelectedReader;
        _auditDriveSelection.SelectedVolumeSerial = UiSettings.Load().SelectedAuditDriveSerial;
        // InvokeAsync queues the prompt on the UI thread without blocking the code that detected
        // the drive.
        _auditDriveSelection.UnknownDriveInserted += volume =>
            Application.Current?.Dispatcher.InvokeAsync(() => PromptForAuditDrive(volume));

        // An empty or unknown saved zone id falls back to the machine's local zone. The combo
        // selection is then taken from the TimeZones list by Id so it is an item of that list,
        // with the first zone as the last resort.
        _displayTz = ResolveTimeZone(UiSettings.Load().TimeZoneId);
        SelectedTimeZone = TimeZones.FirstOrDefault(z => z.Id == _displayTz.Id) ?? TimeZones[0];

        Host = _options.Host;
        ApiBaseUrl = _binding.LocalUrl;
        AccreditationNumber = _options.Device.AccreditationNumber ?? string.Empty;
        SoftwareVersion = _options.Device.SoftwareVersion;
        Make = _options.Device.Make;
        Model = _options.Device.Model;

        var ui = UiSettings.Load();
        AutoStartEnabled = ui.AutoStart;
        StartMinimizedEnabled = ui.StartMinimized;
        AutoPrintReceiptEnabled = ui.AutoPrintReceipt;
        DefaultCashier = ui.DefaultCashier;

        _suppressAdminAlertEmailMessage = true;
        AdminAlertEmail = ui.AdminAlertEmail ?? string.Empty;
        _suppressAdminAlertEmailMessage = false;

        // Each suppress flag is true only for the length of one load-time assignment. This lets
        // the matching setting be restored from saved options without being treated as a new user
        // choice.
        _suppressGuardToggle = true;
        GuardEnabled = _options.CardSafety.EnforceAmountGuard;
        _suppressGuardToggle = false;

        _suppressDiagnosticsToggle = true;
        SendDiagnosticsEnabled = _options.Diagnostics.SendToDefy;
        _suppressDiagnosticsToggle = false;

        _suppressNetworkToggle = true;
        SelectedNetworkExposure = NetworkExposureOptions.FirstOrDefault(o => o.Value == ui.Exposure) ?? NetworkExposureOptions[0];
        _suppressNetworkToggle = false;

        RefreshReaders();
        RefreshAuditDrives();
        // NoHistory depends on SignedInvoices, so every add, remove or clear must re-raise its
        // change notification.
        SignedInvoices.CollectionChanged += (_, _) => OnPropertyChanged(nameof(NoHistory));

        _statusTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
        // Polls card, PIN and connection status every five seconds. The handler awaits the refresh
        // so any exception surfaces on the UI thread.
        _statusTimer.Tick += async (_, _) => await RefreshStatusAsync();
        _statusTimer.Start();
        // Starts the first refresh right away, so the panel does not show placeholders for the
        // first five seconds. The task is deliberately not awaited inside the constructor.
        _ = RefreshStatusAsync();
        RefreshHistory();

        // Render priority and a half-second interval keep the seconds display ticking smoothly.
        // The same tick also re-evaluates the local export and import gates and the hero banner,
        // so they follow the DALTEDOR clock without waiting for the status poll.
        _clockTimer = new DispatcherTimer(DispatcherPriority.Render) { Interval = TimeSpan.FromMilliseconds(500) };
        _clockTimer.Tick += (_, _) =>
        {
            OnPropertyChanged(nameof(DaltedorClockDisplay));
            UpdateLocalExportGate();
            UpdateLocalImportGate();
            UpdateHero();
        };
        _clockTimer.Start();

        // The tour runs on first launch only; TourSeen is read from the same saved settings as the
        // other UI preferences.
        if (!ui.TourSeen)
        {
            StartTour();
        }

        // Fire-and-forget; it returns immediately unless the API is exposed publicly.
        _ = ResolveWanIpAsync();
    }

    [RelayCommand] private void PrevInvoicePage()
    {
        // The guard against the page range keeps the command harmless when triggered at either
        // end; BuildInvoiceLedger then re-clamps the page anyway.
        if (InvoicePage > 1) { InvoicePage--; BuildInvoiceLedger(); }
    }

    [RelayCommand] private void NextInvoicePage()
    {
        if (InvoicePage < InvoicePageCount) { InvoicePage++; BuildInvoiceLedger(); }
    }

    [RelayCommand] private void SelectInvoiceFilter(InvoiceFilterVm? filter)
    {
        // Selection is exclusive, so exactly one pill stays selected. The page resets to 1 because
        // the new result set may have fewer pages than the current page number.
        if (filter is null) return;
        foreach (var f in InvoiceFilters) f.IsSelected = f == filter;
        InvoicePage = 1;
        BuildInvoiceLedger();
    }

    /// <summary>
    /// Filter → search → sort latest-first → page → group by day.
    /// </summary>
    private void BuildInvoiceLedger()
    {
        // Pill counts are taken over the whole history, before search and paging, so each pill
        // shows its full total for the last 30 days whatever is typed in the search box.
        foreach (var f in InvoiceFilters) f.Count = _historyAll.Count(f.Match);

        var active = InvoiceFilters.FirstOrDefault(f => f.IsSelected) ?? InvoiceFilters[0];
        // The search matches invoice number or reference case-insensitively, or the amount
        // formatted with two decimals. A leading $ is stripped from the query, so an amount of
        // 1234.5 (formatted "1234.50") matches the queries "$34.5", "1234" or ".50".
        var query = (InvoiceSearch ?? string.Empty).Trim();
        var filtered = _historyAll
            .Where(active.Match)
            .Where(i => query.Length == 0
                || i.Number.Contains(query, StringComparison.OrdinalIgnoreCase)
                || (i.Reference ?? string.Empty).Contains(query, StringComparison.OrdinalIgnoreCase)
                || i.Amount.ToString("0.00").Contains(query.TrimStart('$'), StringComparison.Ordinal))
            .OrderByDescending(i => i.SignedAt)
            .ToList();

        // Page count is at least 1, even when nothing matches; for example, 51 matches give
        // ceil(51 / 25) = 3 pages. The clamp on the next line pulls a stale page number back into
        // range after a filter or search shrinks the list.
        InvoicePageCount = Math.Max(1, (int)Math.Ceiling(filtered.Count / (double)InvoicePageSize));
        InvoicePage = Math.Clamp(InvoicePage, 1, InvoicePageCount);

        var pageItems = filtered.Skip((InvoicePage - 1) * InvoicePageSize)
                                 .Take(InvoicePageSize)
                                 .ToList();
        // The range label is the first and last position shown on this page: (page − 1) × size + 1
        // through that start plus the items on the page, minus one. With 10 per page, page 3
        // holding 4 of 24 matches reads "21–24 of 24". It is empty when nothing matches.
        InvoicePageInfo = filtered.Count == 0
            ? string.Empty
            : $"{(InvoicePage - 1) * InvoicePageSize + 1}–{(InvoicePage - 1) * InvoicePageSize + pageItems.Count} of {filtered.Count}";
        OnPropertyChanged(nameof(CanPrevInvoicePage));
        OnPropertyChanged(nameof(CanNextInvoicePage));
        OnPropertyChanged(nameof(HasInvoicePages));

        InvoiceDays.Clear();
        foreach (var day in pageItems.GroupBy(i => i.SignedAt.Date))
        {
            // Day rows come from the whole filtered list, not just this page. The count and sales
            // total in a day header therefore cover every matching invoice of that day, even when
            // the day spans two pages.
            var dayRows = filtered.Where(i => i.SignedAt.Date == day.Key).ToList();
            // Day TOTAL counts sales only.
            var total = dayRows
                .Where(i => !i.IsRefund && i.Type is "Normal" or "Advance")
                .Sum(i => i.Amount);
            // The header is "Today" for today and "Yesterday" plus day and month for yesterday.
            // Older days show the weekday name with day and month.
            var title = day.Key == DateTime.Today
                ? "Today"
                : day.Key == DateTime.Today.AddDays(-1)
                    ? $"Yesterday · {day.Key:dd MMM}"
                    : day.Key.ToString("dddd · dd MMM");
            var count = dayRows.Count;
            InvoiceDays.Add(new InvoiceDayVm(title, $"{count} invoice{(count == 1 ? "" : "s")} · sales {total:$#,##0.00}", day.ToList()));
        }
        // The summary counts the whole history regardless of filter or search.
        InvoiceLedgerSummary = $"{_historyAll.Count} signed in the last 30 days";
        OnPropertyChanged(nameof(HasInvoiceDays));
    }

    /// <summary>
    /// Runs the card's clock forward by the wall time elapsed since the baseline was captured, so
    /// any offset between card and PC clocks is kept. Example: a card time of 10:00:00 captured
    /// when the PC read 10:00:05 UTC gives 10:01:00 once the PC reads 10:01:05.
    /// </summary>
    private DateTime DaltedorNowUtc() => _daltedorBaselineUtc + (DateTime.UtcNow - _daltedorBaselineLocal);

    private DateTime DaltedorNowLocal() => TimeZoneInfo.ConvertTimeFromUtc(DaltedorNowUtc(), _displayTz);

    /// <summary>
    /// Both displays show placeholders until a card time baseline has been taken, since DaltedorNowLocal
    /// is meaningless before that.
    /// </summary>
    public string DaltedorClockDisplay => _daltedorSynced ? DaltedorNowLocal().ToString("HH:mm:ss") : "—";

    public string DaltedorDateDisplay => _daltedorSynced ? DaltedorNowLocal().ToString("ddd dd MMM yyyy") : "no card";

    public string DaltedorZoneLabel
    {
        get
        {
            // Only whole hours of the current offset go into the label; the sign is taken from the
            // full offset.
            var offset = _displayTz.GetUtcOffset(DateTime.UtcNow);
            return $"DALTEDOR TIME · UTC{(offset < TimeSpan.Zero ? "-" : "+")}{Math.Abs(offset.Hours)}";
        }
    }

    public ObservableCollection<TimeZoneInfo> TimeZones { get; }

    /// <summary>
    /// Any lookup failure, such as an id missing on this machine, is swallowed and the local zone
    /// is used. A null or empty id goes straight to the local zone.
    /// </summary>
    private static TimeZoneInfo ResolveTimeZone(string? id)
    {
        if (!string.IsNullOrEmpty(id))
        {
            try
            {
                return TimeZoneInfo.FindSystemTimeZoneById(id);
            }
            catch
            {
                // Unknown zone id: fall back to the local zone.
            }
        }
        return TimeZoneInfo.Local;
    }

    public string ConnectionText => ApiOnline ? "Online" : "Offline";

    public string CardText => !string.IsNullOrEmpty(CardUid) && CardUid != "—" ? CardUid : "No card";

    /// <summary>
    /// Reachability is a three-state value. TaxCoreOnline treats "not yet checked" (null) as
    /// offline, while TaxCoreOffline is true only after a check has actually failed, so both are
    /// false while the first check is pending.
    /// </summary>
    public bool TaxCoreOnline => _taxCoreReachability.IsReachable.GetValueOrDefault();

    public bool TaxCoreOffline => _taxCoreReachability.IsReachable == false;

    public string TaxCoreConnectionText => _taxCoreReachability.IsReachable switch
    {
        true => "Reachable",
        false => "Unreachable",
        null => "Checking…",
    };

    public string TaxCoreAuthText
    {
        get
        {
            // No authenticated check has run yet. The message points to the PIN, because the text
            // implies the check follows PIN verification.
            if (!_taxCoreConnection.LastCheckedUtc.HasValue)
            {
                return "verify PIN to check";
            }
            return _taxCoreConnection.IsOnline ? "authenticated OK" : "last authenticated check failed";
        }
    }

    public string PinStatusText => PinRequired ? "Required" : "Verified";

    public string AuditRequiredText => AuditRequired ? "Yes" : "No";

    /// <summary>
    /// A tax group id above zero is taken to mean rates have been loaded; zero or negative means
    /// none.
    /// </summary>
    public bool TaxRatesProvisioned => TaxGroupId > 0;

    public string Host { get; }

    public string ApiBaseUrl { get; }

    public string ApiPortLabel => $":{_binding.Port}";

    public string ApiReachableEndpoint
    {
        get
        {
            // Loopback binding always reports 127.0.0.1. Network binding reports the LAN address
            // unless the saved exposure is Public, in which case it reports the looked-up public
            // address, or "resolving…" until that lookup succeeds.
            var port = _binding.Port;
            if (!_binding.NetworkAccess)
            {
                return $"127.0.0.1:{port}";
            }
            if (UiSettings.Load().Exposure != NetworkExposure.Public)
            {
                return $"{PrimaryLanIPv4() ?? "lan-ip"}:{port}";
            }
            return $"{_wanIp ?? "resolving…"}:{port}";
        }
    }

    private async Task ResolveWanIpAsync()
    {
        // The lookup runs only for a public network binding and only once: a stored address
        // short-circuits later calls.
        if (!_binding.NetworkAccess || UiSettings.Load().Exposure != NetworkExposure.Public || _wanIp != null)
        {
            return;
        }

        try
        {
            // The six-second timeout bounds how long the lookup can hang on a slow or blocked
            // network.
            using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(6) };
            var ip = (await http.GetStringAsync("https://api.ipify.org")).Trim();
            // The response is kept only if it parses as an IP address, so an error page or
            // unexpected body never reaches the endpoint text.
            if (IPAddress.TryParse(ip, out _))
            {
                _wanIp = ip;
                OnPropertyChanged(nameof(ApiReachableEndpoint));
            }
        }
        catch
        {
            // The public address is informational only.
        }
    }

    /// <summary>
    /// The same LAN address lookup as ApiReachableEndpoint, with a placeholder host name when no
    /// address can be found.
    /// </summary>
    public string ApiBindScope => !_binding.NetworkAccess
        ? "This PC only (loopback 127.0.0.1)"
        : $"Network — other PCs can reach http://{PrimaryLanIPv4() ?? "this-PC-IP"}:{_binding.Port}";

    private static string? PrimaryLanIPv4()
    {
        try
        {
            // Connecting a UDP socket sends no packets. It only makes the OS pick a route and a
            // local address, so LocalEndPoint reveals the IPv4 address of the interface used for
            // outbound traffic. Any failure, such as having no route at all, returns null.
            using var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.Connect("8.8.8.8", 65530);
            return (socket.LocalEndPoint as IPEndPoint)?.Address.ToString();
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// A blank or whitespace default cashier falls back to the signed-in Windows user name.
    /// </summary>
    private string ResolveCashier() =>
        !string.IsNullOrWhiteSpace(DefaultCashier) ? DefaultCashier : Environment.UserName;

    public string AccreditationNumber { get; }

    public string SoftwareVersion { get; }

    public string BuildNumber { get; }

    public string Make { get; }

    public string Model { get; }

    /// <summary>
    /// Joins accreditation number and software version with a slash; an unset accreditation number
    /// leaves the string starting with the slash.
    /// </summary>
    public string PosNumber => AccreditationNumber + "/" + SoftwareVersion;

    public string RuntimeVersion => $".NET {Environment.Version.Major}.{Environment.Version.Minor}";

    /// <summary>
    /// The year comes from the local clock at each read.
    /// </summary>
    public string Copyright => $"© {DateTime.Now:yyyy} Lumora Labs Co.";

    [RelayCommand]
    private void OpenLegal(string which)
    {
        // "privacy" and "terms" pick their own pages; any other argument opens the general terms
        // page.
        var url = which switch
        {
            "privacy" => "https://lumora.example/privacy",
            "terms" => "https://lumora.example/terms/xpos-esdc",
            _ => "https://lumora.example/terms",
        };
        try
        {
            // UseShellExecute is needed so the OS hands the URL to the default browser. Without
            // it, .NET tries to run the URL as an executable and throws.
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            // A failure to open the browser is only logged at debug level and never shown to the
            // user.
            _logger.LogDebug(ex, "Could not open {Url}", url);
        }
    }

    public string DocumentationUrl => "https://support.lumora.example/articles/xpos-esdc/getting-started";

    public string AppEdition => "External Sales Data Controller · Fiscal Compliance Platform";

    /// <summary>
    /// Any negative count, including the -1 set at startup, reads as "Not supported".
    /// </summary>
    public string PinTriesDisplay => PinTriesLeft >= 0 ? PinTriesLeft.ToString() : "Not supported";

    public string IssuerDisplay
    {
        get
        {
            if (string.IsNullOrEmpty(IssuerOrg))
            {
                return "—";
            }
            // The authority's short code, compared case-insensitively, is shown as its full name;
            // any other issuer is shown as read from the card.
            return string.Equals(IssuerOrg, "FRCS", StringComparison.OrdinalIgnoreCase)
                ? "Fiji Revenue & Customs Service"
                : IssuerOrg;
        }
    }

    public string EnvironmentBadge
    {
        get
        {
            // "NO CARD" needs both an empty or placeholder endpoint and an empty issuer name,
            // which is exactly the startup state. Otherwise "sandbox" anywhere in either value, in
            // any case, marks the environment as SANDBOX.
            if ((string.IsNullOrEmpty(ApiEndpoint) || ApiEndpoint == "—") && string.IsNullOrEmpty(IssuerName))
            {
                return "NO CARD";
            }
            return ApiEndpoint.Contains("sandbox", StringComparison.OrdinalIgnoreCase)
                || IssuerName.Contains("sandbox", StringComparison.OrdinalIgnoreCase)
                ? "SANDBOX"
                : "PRODUCTION";
        }
    }

    public bool PinVerified => !PinRequired;

    [RelayCommand]
    private async Task RefreshStatus()
    {
        // The button and the five-second timer share RefreshStatusAsync, so a manual refresh
        // follows exactly the same path as the automatic one.
        await RefreshStatusAsync();
    }
}
