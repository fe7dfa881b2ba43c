/*
 * Holds the main window's bindable state as private fields that the CommunityToolkit.Mvvm source
 * generator turns into public properties raising PropertyChanged, which is why the class is
 * partial and derives from ObservableObject. The fields cover local audit export and import,
 * removable drive choice, receipt history paging, the journal popup, settings and licensing. The
 * class has no logic of its own; the UI reacts whenever code writes the generated properties.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Daltedor.Core.Audit;

namespace Daltedor.App;

/// <summary>
/// Main-window view-model.
/// All XAML bindings flow through here.
/// </summary>
public partial class MainViewModel : ObservableObject {
  /// <summary>
  /// The generator names each property by capitalising the field, so localAuditResultTitle binds as
  /// LocalAuditResultTitle.
  /// </summary>
  [ObservableProperty] private string localAuditResultTitle;
  [ObservableProperty] private string localAuditResultKind;

  [ObservableProperty] private bool localExportAllowed;
  [ObservableProperty] private string localExportButtonText;
  [ObservableProperty] private string localExportHint;
  [ObservableProperty] private string localExportState;

  [ObservableProperty] private bool localImportAllowed;
  [ObservableProperty] private string localImportHint;

  [ObservableProperty] private bool runAuditAllowed;
  [ObservableProperty] private string runAuditButtonText;
  [ObservableProperty] private string runAuditHint;

  /// <summary>
  /// Starts empty rather than null so bindings always have a list; item changes notify through
  /// ObservableCollection, and replacing the whole collection notifies through the generated
  /// setter.
  /// </summary>
  [ObservableProperty] private ObservableCollection<RemovableVolumeInfo> auditDrives = [];

  /// <summary>
  /// Null while no drive is chosen, which includes whenever AuditDrives is empty.
  /// </summary>
  [ObservableProperty] private RemovableVolumeInfo? selectedAuditDrive;

  [ObservableProperty] private bool historyBusy;

  [ObservableProperty] private string historyMessage;

  /// <summary>
  /// History paging starts at page 0.
  /// </summary>
  [ObservableProperty] private int historyPage = 0;

  [ObservableProperty] private string selectedHistoryNumber;

  [ObservableProperty] private string selectedHistoryJournal;


  [ObservableProperty] private bool journalPopupOpen;

  [ObservableProperty] private string journalStatus;

  // ---- Settings ----------------------------------------------------------

  [ObservableProperty] private bool guardEnabled;
  [ObservableProperty] private bool autoStartEnabled;
  [ObservableProperty] private bool startMinimizedEnabled;
  [ObservableProperty] private bool autoPrintReceiptEnabled;
  [ObservableProperty] private string defaultCashier;
  [ObservableProperty] private string adminAlertEmail;

  [ObservableProperty] private string settingsMessage;

  /// <summary>
  /// Null while no exposure option is selected.
  /// </summary>
  [ObservableProperty] private NetworkExposureOption? selectedNetworkExposure;

  [ObservableProperty] private bool restartNeeded;

  // ---- Licensing ---------------------------------------------------------

  [ObservableProperty] private string licenseKeyInput;
  [ObservableProperty] private string licenseMessage;
  [ObservableProperty] private bool licenseBusy;
  [ObservableProperty] private bool isDefySignInPending;
  [ObservableProperty] private string turnoverNotice;

  /// <summary>
  /// True while the seat-selection picker is on screen.
  /// </summary>
  [ObservableProperty] private bool seatPickerVisible;
}
