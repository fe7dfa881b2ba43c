/*
 * Holds the bindable state of the main screen as private fields. The CommunityToolkit.Mvvm source
 * generator turns each [ObservableProperty] field into a public PascalCase property that raises
 * PropertyChanged when set, which is why the class is partial and derives from ObservableObject.
 * Views bind to those generated properties, so writing a field directly skips the change
 * notification.
 */
using System;
using System.Collections.ObjectModel;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Web;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using Daltedor.Api;
using Daltedor.Configuration;
using Daltedor.SmartCard;

namespace Daltedor.App;

public partial class MainViewModel : ObservableObject
{
    [ObservableProperty] private string sellerLocation = "";
    [ObservableProperty] private string apiEndpoint = "";
    /// <summary>
    /// The dash marks a value not yet known; string fields that start empty show nothing until set.
    /// </summary>
    [ObservableProperty] private string certExpiry = "—";
    [ObservableProperty] private string issuerOrg = "—";
    [ObservableProperty] private string issuerName = "—";
    [ObservableProperty] private string issuerCountry = "—";
    /// <summary>
    /// PinMessageIsError lets the view style this same text as an error, so both values must be set
    /// together.
    /// </summary>
    [ObservableProperty] private string pinMessage = "Unknown";
    [ObservableProperty] private bool pinMessageIsError;
    [ObservableProperty] private bool pinLocked;
    [ObservableProperty] private string selectedReportPeriod = "yesterday";
    [ObservableProperty] private bool reportBusy;
    [ObservableProperty] private bool reportHasData;
    [ObservableProperty] private string reportStatus = "";
    [ObservableProperty] private string reportRange = "";
    [ObservableProperty] private string reportState = "";
    [ObservableProperty] private string reportError = "";
    [ObservableProperty] private string reportItemsNote = "";
    /// <summary>
    /// Nullable, so an unset custom date differs from any real date; both start as null.
    /// </summary>
    [ObservableProperty] private DateTime? reportCustomFrom;
    [ObservableProperty] private DateTime? reportCustomTo;
    [ObservableProperty] private bool auditBusy;
    [ObservableProperty] private string auditResult = "";
    [ObservableProperty] private string auditLastStart = "—";
    [ObservableProperty] private bool auditInProgress;
    [ObservableProperty] private string auditNext = "—";
    [ObservableProperty] private string auditPending = "No devices pending sync";
    /// <summary>
    /// A count that starts at zero, kept apart from the AuditPending text.
    /// </summary>
    [ObservableProperty] private int auditQueued;
    [ObservableProperty] private string cardLockedMessage = "Ready";
    [ObservableProperty] private bool cardLockedNeedsHelp;
    [ObservableProperty] private string timeZoneWarning = "";
    [ObservableProperty] private string remoteAuditState = "accepted";
    /// <summary>
    /// Replacing the collection raises a TaxRateRows change, while adding or removing rows only
    /// raises the collection's own CollectionChanged.
    /// </summary>
    [ObservableProperty] private ObservableCollection<TaxRateRow> taxRateRows = [];
    [ObservableProperty] private string taxRatesSummary = "No tax rates sync";
    [ObservableProperty] private bool taxResyncBusy;
    [ObservableProperty] private string taxResyncMessage = "";
    [ObservableProperty] private string localAuditResult = "";
}
