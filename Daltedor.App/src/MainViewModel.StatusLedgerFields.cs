/*
 * The main view model's remaining state: the bindable fields the other parts set and read (card,
 * identity, amounts, readers, invoice ledger, the selected section), the private fields that
 * remember earlier readings between polls, and the ledger's derived flags.
 */
using System.Collections.ObjectModel;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using Daltedor.Licensing;

namespace Daltedor.App;

public partial class MainViewModel : ObservableObject
{
    // ---- Status ------------------------------------------------------------
    [ObservableProperty] private bool apiOnline;
    [ObservableProperty] private string cardUid;
    [ObservableProperty] private string seVersion;
    [ObservableProperty] private bool pinRequired;
    [ObservableProperty] private bool pinBusy;
    [ObservableProperty] private int pinTriesLeft;
    [ObservableProperty] private bool auditRequired;
    [ObservableProperty] private int taxGroupId;
    [ObservableProperty] private string gsc;
    [ObservableProperty] private string statusUpdated;
    [ObservableProperty] private string businessName;
    [ObservableProperty] private string tin;
    [ObservableProperty] private string sellerAddress;
    [ObservableProperty] private ObservableCollection<string> availableLabels;
    [ObservableProperty] private decimal amountUsed;
    [ObservableProperty] private decimal amountLimit;
    [ObservableProperty] private decimal amountRemaining;
    [ObservableProperty] private double amountFraction;
    /// <summary>
    /// A locked amount reads "Full" on the card chip, and the hero's audit headline outranks the
    /// free-edition, helper and PIN checks.
    /// </summary>
    [ObservableProperty] private bool amountLocked;

    // ---- Readers, time zone, navigation ----------------------------------
    [ObservableProperty] private ObservableCollection<string> readers;
    [ObservableProperty] private string selectedReader;
    [ObservableProperty] private TimeZoneInfo selectedTimeZone;
    [ObservableProperty] private int selectedSection;

    // ---- Invoice ledger ----------------------------------------------------
    private const int InvoicePageSize = 25;
    /// <summary>
    /// BuildInvoiceLedger uses the first selected pill and falls back to "All" when none is
    /// selected.
    /// </summary>
    public ObservableCollection<InvoiceFilterVm> InvoiceFilters { get; }
    /// <summary>
    /// Cleared and refilled on each ledger build, so it only ever holds the days that appear on the
    /// current page.
    /// </summary>
    public ObservableCollection<InvoiceDayVm> InvoiceDays { get; }
    [ObservableProperty] private string invoiceSearch;
    [ObservableProperty] private string invoiceLedgerSummary;
    /// <summary>
    /// One-based; BuildInvoiceLedger clamps it into 1 through InvoicePageCount after recomputing
    /// the count.
    /// </summary>
    [ObservableProperty] private int invoicePage;
    [ObservableProperty] private int invoicePageCount;
    [ObservableProperty] private string invoicePageInfo;
    /// <summary>
    /// These computed flags raise no notifications of their own, so BuildInvoiceLedger raises them
    /// after it sets the page and the page count.
    /// </summary>
    public bool CanPrevInvoicePage => InvoicePage > 1;
    public bool CanNextInvoicePage => InvoicePage < InvoicePageCount;
    public bool HasInvoicePages => InvoicePageCount > 1;
    public bool HasInvoiceDays => InvoiceDays.Count > 0;

    // ---- Remembered between polls and commands ----------------------------
    private readonly List<SignedInvoiceVm> _historyAll;
    private readonly List<TourStep> _tour;
    private readonly DispatcherTimer _statusTimer;
    private readonly DispatcherTimer _clockTimer;
    private string? _pendingLicenseKey;
    private string? _pendingBearerToken;
    private CancellationTokenSource? _defySignInCancellation;
    private DateTime _setupCheckedUtc;
    /// <summary>
    /// Starts true; when false, the hero shows the Set-to-Fiji headline ahead of any card check.
    /// </summary>
    private bool _isFijiTime;
    private bool? _smartCardRunning;
    private FreeLimitStatus _freeStatus;
    private DateTime _freeStatusAtUtc;
    private int _reportVersion;
    private bool? _prevAwaitingProof;
    private DateTime? _prevAuditLastStartUtc;
    private DateTime? _auditLastStartUtc;
    private bool _auditAwaitingProof;
    private DateTime? _nextStartAllowedUtc;
    private bool _localArpPending;
    private DateTime? _localImportDoneUtc;
    private DateTime _lastImportCheckUtc;
    private bool _auditHistoryLoaded;
    private string? _identityUid;
    /// <summary>
    /// While false, the clock and date displays show placeholders instead of running from the
    /// baseline.
    /// </summary>
    private bool _daltedorSynced;
    /// <summary>
    /// DaltedorNowUtc adds the wall time elapsed since _daltedorBaselineLocal to this value.
    /// _daltedorBaselineLocal is subtracted from DateTime.UtcNow, so both baseline fields must be
    /// captured together as UTC readings.
    /// </summary>
    private DateTime _daltedorBaselineUtc;
    private DateTime _daltedorBaselineLocal;
    /// <summary>
    /// Stays null until ResolveWanIpAsync parses a valid address, and the public endpoint reads
    /// "resolving…" until then. Once it is set, later lookups return early.
    /// </summary>
    private string? _wanIp;
    private bool _suppressNetworkToggle;
    private bool _suppressGuardToggle;
    private bool _suppressDiagnosticsToggle;
    private bool _pinNotified;
    private bool _pinLockNotified;
    private DateTime _lastLicenseExpiryAlertUtc;
}
