/*
 * Backs the point-of-sale screen's drive-based audit, invoice history and licence panels by
 * turning service replies into bindable text, flags and collections. The designated drive is found
 * by serial: its serial and label are saved in the UI settings, and the same value is mirrored
 * into _auditDriveSelection. Export and import pass that drive's root path to the service, read
 * the JSON reply and report the outcome through ShowLocalAuditResult. AuditBusy is set while
 * either one runs, and UpdateLocalExportGate reads it to disable both audit buttons. History is
 * fetched once into _historyAll and then sliced into SignedInvoices pages and the six-item
 * RecentInvoices list. Copies reload the original's detail and rebuild it as a new signing
 * request.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Reports;
using Microsoft.Extensions.Logging;
using System.Windows;
using System.Windows.Threading;

namespace Daltedor.App;

public partial class MainViewModel : ObservableObject
{
    /// <summary>
    /// Works out the local export button and the run-audit button from shared state. The branches
    /// for export are checked in order, so the first match wins: no drive, then an audit request
    /// already pending, then nothing to audit, then the 10-minute wait, then ready. A pending
    /// request is checked before the wait, so re-exporting stays possible during the wait.
    /// AuditBusy is applied last and overrides every branch.
    /// </summary>
    private void UpdateLocalExportGate()
    {
        // Default label, used by every branch that does not set its own label.
        string exportLabel = "Export packages + audit request";
        bool exportAllowed = true;
        string exportHint, exportState;
        if (SelectedAuditDrive == null)
        {
            exportAllowed = false;
            exportState = "Idle";
            exportHint = "Insert the audit USB/SD, click Refresh and select it.";
        }
        else if (_localArpPending)
        {
            exportState = "Ready";
            exportHint = "An audit request is already waiting for FRCS. Exporting again "
                + "writes the same request with the latest invoices.";
        }
        else if (AmountUsed <= 0 && AuditQueued == 0)
        {
            exportAllowed = false;
            exportState = "Idle";
            exportLabel = "Nothing to export";
            exportHint = "Nothing to audit: the card's unaudited amount is $0.00 and no "
                + "invoices are waiting.";
        }
        else if (_nextStartAllowedUtc is { } gateUtc && gateUtc > DateTime.UtcNow)
        {
            var left = gateUtc - DateTime.UtcNow;
            // For example, 1 h 5 min 3 s left gives "1:05:03" and 4 min 9 s left gives "04:09".
            // Hours are shown only when at least one full hour remains.
            string clock = left.TotalHours >= 1 ? left.ToString(@"h\:mm\:ss") : left.ToString(@"mm\:ss");
            exportAllowed = false;
            exportState = "Waiting";
            exportLabel = $"Available in {clock}";
            string lastStart = _auditLastStartUtc?.ToLocalTime().ToString("HH:mm") ?? "—";
            // The same wait is worded differently when the last audit is still waiting for its
            // proof, because the wait can end early once that proof arrives.
            exportHint = _auditAwaitingProof
                ? $"An audit started at {lastStart} is waiting for FRCS's proof. A new "
                  + $"USB audit request is allowed once it completes, or at {gateUtc.ToLocalTime():HH:mm} if it never arrives."
                : $"FRCS allows a new audit request 10 minutes after the last one "
                  + $"(started {lastStart}). Available at {gateUtc.ToLocalTime():HH:mm}.";
        }
        else
        {
            exportState = "Ready";
            int q = AuditQueued;
            exportHint = q > 0
                ? $"Ready: writes {q} invoice record{(q == 1 ? "" : "s")} and a new audit request to the drive."
                : "Ready: writes a new audit request to the drive.";
        }
        // Busy wins over every branch above, so the export button can't start a second operation
        // while one is running.
        if (AuditBusy) exportAllowed = false;
        LocalExportAllowed = exportAllowed;
        LocalExportButtonText = exportLabel;
        LocalExportHint = exportHint;
        LocalExportState = exportState;

        // The run-audit button ignores the drive and the amount: only busy state and the wait
        // decide whether it is available.
        if (AuditBusy)
        {
            RunAuditAllowed = false;
            RunAuditButtonText = "Auditing…";
            RunAuditHint = "An audit is running.";
        }
        else if (_nextStartAllowedUtc is { } cooldownUtc && cooldownUtc > DateTime.UtcNow)
        {
            var left = cooldownUtc - DateTime.UtcNow;
            RunAuditAllowed = false;
            RunAuditButtonText = "Available in " + (left.TotalHours >= 1 ? left.ToString(@"h\:mm\:ss") : left.ToString(@"mm\:ss"));
            string lastStart = _auditLastStartUtc?.ToLocalTime().ToString("HH:mm") ?? "—";
            RunAuditHint = _auditAwaitingProof
                ? $"An audit started at {lastStart} is waiting for FRCS's proof. A new one is allowed once it completes, or at {cooldownUtc.ToLocalTime():HH:mm}."
                : $"FRCS allows a new audit request 10 minutes after the last one (started {lastStart}). Available at {cooldownUtc.ToLocalTime():HH:mm}.";
        }
        else
        {
            RunAuditAllowed = true;
            RunAuditButtonText = "Run audit now";
            RunAuditHint = "Send the card's audit data to FRCS now.";
        }
    }

    /// <summary>Renders the outcome of a drive-based export/import in the Local Audit tab.</summary>
    private void ShowLocalAuditResult(string kind, string title, string detail)
    {
        // All three fields are always set together, so a new result never shows an older title or
        // detail.
        LocalAuditResultKind = kind;
        LocalAuditResultTitle = title;
        LocalAuditResult = detail;
    }

    /// <summary>The selected audit drive, shown in Settings → Local Audit.</summary>
    public string AuditDriveStatus => SelectedAuditDrive is { } drive
        ? "Connected: " + drive.RootPath
        : UiSettings.Load().SelectedAuditDriveLabel is { } label
            ? "Designated drive not detected (" + label + ") — insert it and click Refresh."
            : "No drive designated yet — insert the USB/SD card you'll use for audits, click Refresh, then select it below.";

    /// <summary>
    /// Re-scans INSERTED removable volumes — never left-behind designations — and keeps the
    /// designated one selected, if it is present.
    /// </summary>
    [RelayCommand]
    private void RefreshAuditDrives()
    {
        try
        {
            // Rebuilds the list from the volumes present now, so a designated drive that was
            // removed drops out of the list.
            AuditDrives = new ObservableCollection<Daltedor.Core.Audit.RemovableVolumeInfo>(
                Daltedor.Core.Audit.RemovableVolume.List());

            // Reselects by the saved serial, not by path or label. If the designated drive is
            // absent, or none is saved, the selection becomes null.
            var wanted = UiSettings.Load().SelectedAuditDriveSerial;
            SelectedAuditDrive = wanted is { } serial
                ? AuditDrives.FirstOrDefault(d => d.Serial == serial)
                : null;
            // AuditDriveStatus is computed, so its change has to be raised by hand after the
            // selection moves.
            OnPropertyChanged(nameof(AuditDriveStatus));
        }
        catch (Exception ex)
        {
            // A failed scan is only logged, and the previous list and selection stay as they were.
            _logger.LogWarning(ex, "Audit drive refresh failed");
        }
    }

    /// <summary>
    /// Designates no drive. The drive only becomes auto-export again once a removable
    /// volume is INSERTED and accepted through the prompt.
    /// </summary>
    [RelayCommand]
    private void ClearAuditDrive()
    {
        // Clears all three copies of the designation: the bound selection, the in-memory
        // _auditDriveSelection, and the saved settings. Leaving any of them set would let the old
        // drive be chosen again.
        SelectedAuditDrive = null;
        _auditDriveSelection.SelectedVolumeSerial = null;
        var s = UiSettings.Load();
        s.SelectedAuditDriveSerial = null;
        s.SelectedAuditDriveLabel = null;
        s.Save();
        OnPropertyChanged(nameof(AuditDriveStatus));
    }

    /// <summary>
    /// Asks whether to use a newly inserted removable volume for audits — and designates it
    /// if so.
    /// </summary>
    private void PromptForAuditDrive(Daltedor.Core.Audit.RemovableVolumeInfo volume)
    {
        // Blocks until the user answers. Only an explicit Yes designates the volume.
        var result = MessageBox.Show(
            $"Removable drive {volume.Display} was inserted.\n\n" +
            "Use it for Local Audit? Audit packages and the audit request will be written " +
            "to it, and any {UID}.commands file on it will be applied.\n\n" +
            "You can change the designated drive later under Settings → Local Audit.",
            "Local Audit drive",
            MessageBoxButton.YesNo,
            MessageBoxImage.Question);

        if (result != MessageBoxResult.Yes)
        {
            // The refusal is recorded against this volume's serial through Decline.
            _auditDriveSelection.Decline(volume.Serial);
            return;
        }

        // The serial is saved before RefreshAuditDrives runs, because the refresh reselects the
        // drive by reading that saved serial.
        _auditDriveSelection.Accept(volume);
        var settings = UiSettings.Load();
        settings.SelectedAuditDriveSerial = volume.Serial;
        settings.SelectedAuditDriveLabel = volume.Display;
        settings.Save();

        RefreshAuditDrives();
        NotificationRequested?.Invoke(
            "Local Audit drive designated",
            volume.Display + " will be audited automatically whenever it is inserted.");
    }

    [RelayCommand]
    private async Task ExportLocalAudit()
    {
        // The drive is captured once, so changing the selection during the await does not change
        // the path that was exported to.
        var drive = SelectedAuditDrive;
        if (drive == null)
        {
            ShowLocalAuditResult("Error", "No drive selected", "Select the audit drive first.");
            return;
        }

        // Set before the first await and cleared in finally, so the gate re-enables the buttons
        // even when the call throws.
        AuditBusy = true;
        ShowLocalAuditResult("Info", "Exporting…", "Writing the invoice records and the audit request to the drive.");
        try
        {
            var (ok, raw) = await _api.LocalAuditExportAsync(drive.RootPath);
            if (ok)
            {
                // The reply fields are read from the parsed JSON. For example, 3 packages with
                // arpWritten true reports "3 invoice records + audit request (UID.arp) in dir".
                var r = TryParse(raw);
                int packages = Int(r, "packagesExported");
                bool arp = Bool(r, "arpWritten");
                string dir = Str(r, "directory", drive.RootPath);
                string uid = Str(r, "uid", CardUid);
                // Zero packages with a request written is worded as a normal outcome, because the
                // request alone is then enough for the authority.
                string summary = packages == 0 && arp
                    ? $"Audit request ({uid}.arp) in {dir}. No invoice records were needed: this PC already sent " +
                      "every invoice to FRCS online, so the audit request is all FRCS needs.\n\n"
                    : $"{packages} invoice record{(packages == 1 ? "" : "s")}" +
                      $"{(arp ? " + audit request (" + uid + ".arp)" : "")} in {dir}\n\n";
                // Without a request file the result is only Info: the invoice records were
                // written, but the 10-minute wait blocked a new request.
                ShowLocalAuditResult(
                    arp ? "Success" : "Info",
                    arp ? "Exported to " + drive.RootPath : "Exported to " + drive.RootPath + " (no audit request)",
                    summary +
                        (arp
                            ? "Next: on the FRCS portal upload the files in the " + uid + " folder, " +
                              "download the commands file, put it on this drive and click Import commands."
                            : "No audit request was written: FRCS allows one every 10 minutes. Export again when the button becomes available."));
                // Status is reloaded only after a successful export, so the amount and wait shown
                // on the gate reflect what was just written.
                await RefreshStatusAsync();
            }
            else ShowLocalAuditResult("Error", "Export failed", Summarize(raw));
        }
        catch (Exception ex) { ShowLocalAuditResult("Error", "Export failed", ex.Message); }
        finally { AuditBusy = false; }
    }

    /// <summary>
    /// Applies the portal's commands file for the current audit request.
    /// </summary>
    [RelayCommand]
    private async Task ImportLocalAudit()
    {
        // Uses the same drive check and busy handling as export.
        var drive = SelectedAuditDrive;
        if (drive == null)
        {
            ShowLocalAuditResult("Error", "No drive selected", "Select the audit drive first.");
            return;
        }

        AuditBusy = true;
        ShowLocalAuditResult("Info", "Importing…", "Applying the commands file from the drive.");
        try
        {
            var (ok, raw) = await _api.LocalAuditImportAsync(drive.RootPath);
            if (ok)
            {
                var r = TryParse(raw);
                // amountReset marks whether the commands carried proof for the current request.
                // Only then does the result show Success, along with the deleted-record count.
                int commands = Int(r, "commandsProcessed");
                bool reset = Bool(r, "amountReset");
                int deleted = Int(r, "packagesDeleted");
                ShowLocalAuditResult(
                    reset ? "Success" : "Info",
                    reset ? "Audit completed" : "Commands applied (no audit proof)",
                    $"Applied {commands} command{(commands == 1 ? "" : "s")} from FRCS." +
                        (reset
                            ? $" The card's audited amount was cleared and {deleted} audited invoice record{(deleted == 1 ? " was" : "s were")} removed."
                            : "") +
                        $"\nThe commands file was removed from the drive" +
                        (reset ? ", along with the audited files." : ".") +
                        (reset ? "" : "\n\nThe file had no proof for the current audit request — upload the latest export on the FRCS portal and download the commands again."));
                // Returns here so that the missing-file handling below runs only after a failed
                // call.
                await RefreshStatusAsync();
                return;
            }
            // Pulls the expected file's base name out of the service's error text. For a message
            // of the form No 'X.commands' file found, group 1 is X.
            var missing = System.Text.RegularExpressions.Regex.Match(raw, @"No '([^']+)\.commands' file found");
            if (missing.Success)
            {
                // History is refreshed first, because _localImportDoneUtc is read right after it.
                await RefreshAuditHistoryAsync();
                if (_localImportDoneUtc.HasValue)
                {
                    // When a finished import is on record, its done view replaces the missing-file
                    // error.
                    ShowLocalImportDone(automatic: false);
                }
                else
                {
                    // The file name is rebuilt from the matched base name, so the instructions
                    // name the exact file to copy.
                    var name = missing.Groups[1].Value + ".commands";
                    ShowLocalAuditResult(
                        "Error",
                        "Commands file not on the drive",
                        $"Copy {name}, the file you downloaded from the FRCS portal, onto {drive.RootPath} " +
                        $"(the top of the drive, or the {missing.Groups[1].Value} folder on it), then press Import again.\n\n" +
                        "Your browser normally saves it in your Downloads folder.");
                }
                return;
            }
            // Any other failure shows the service reply through Summarize.
            ShowLocalAuditResult("Error", "Import failed", Summarize(raw));
        }
        catch (Exception ex) { ShowLocalAuditResult("Error", "Import failed", ex.Message); }
        finally { AuditBusy = false; }
    }

    // ----- Invoice history (paged over the last 30 days) -----
    private const int HistoryPageSize = 12;
    // ----- invoice history paging -----
    public int HistoryPageCount => Math.Max(1, (int)Math.Ceiling(_historyAll.Count / (double)HistoryPageSize));
    /// <summary>
    /// This value and the flags below are computed from _historyAll and HistoryPage. RefreshHistory
    /// raises their change notices itself.
    /// </summary>
    public string HistoryPageInfo => $"Page {HistoryPage} of {HistoryPageCount}";
    public bool CanPrevHistory => HistoryPage > 1;
    public bool CanNextHistory => HistoryPage < HistoryPageCount;

    /// <summary>
    /// Shows one page of the loaded list. With 25 invoices and a page size of 12, HistoryPageCount
    /// is ceil(25/12) = 3, and page 3 skips 24 items and shows the last one. An empty list still
    /// counts as one page, so "Page 1 of 1" is shown.
    /// </summary>
    private void ShowHistoryPage()
    {
        SignedInvoices.Clear();
        foreach (var inv in _historyAll.Skip((HistoryPage - 1) * HistoryPageSize).Take(HistoryPageSize))
            SignedInvoices.Add(inv);
    }

    [RelayCommand]
    private void NextHistoryPage() { if (CanNextHistory) HistoryPage++; }
    [RelayCommand]
    private void PrevHistoryPage() { if (CanPrevHistory) HistoryPage--; }

    [RelayCommand]
    private async Task RefreshHistory()
    {
        HistoryBusy = true;
        HistoryMessage = "Loading…";
        try
        {
            // Asks for invoices from UTC midnight 30 days ago up to one day ahead, so invoices
            // signed later today are not cut off.
            var list = await _api.GetInvoiceHistoryAsync(DateTime.UtcNow.Date.AddDays(-30), DateTime.UtcNow.AddDays(1));
            // The full list is replaced on each refresh, never appended to.
            _historyAll.Clear();
            // Any reply that is not a JSON array leaves the list empty, and the empty-history
            // message is shown.
            if (list.ValueKind == JsonValueKind.Array)
                foreach (var e in list.EnumerateArray())
                {
                    var no = Str(e, "invoiceNumber");
                    // Invoice time as produced, so the History list matches the receipt's
                    // "Date and time of issue".
                    var issued = e.TryGetProperty("dateAndTime", out var dt) && dt.TryGetDateTime(out var v)
                        ? v.ToLocalTime()
                        : DateTime.Now;
                    // A missing or non-numeric amount becomes 0 rather than failing the whole
                    // load.
                    var amount = e.TryGetProperty("amount", out var a) && a.TryGetDecimal(out var m) ? m : 0m;
                    _historyAll.Add(new SignedInvoiceVm(no, issued, amount, string.Empty,
                        Str(e, "type", "Normal"), Str(e, "transaction", "Sale"),
                        e.TryGetProperty("itemCount", out var ic) && ic.TryGetInt32(out var icn) ? icn : 0,
                        Str(e, "referenceDocumentNumber", string.Empty)));
                }
            // The page is reset to 1 before showing, because the old page number may not exist in
            // the new list.
            HistoryPage = 1;
            ShowHistoryPage();

            BuildInvoiceLedger();

            RecentInvoices.Clear();
            // The recent list is sorted newest first by SignedAt on its own, whatever order the
            // service returned.
            foreach (var inv in _historyAll.OrderByDescending(i => i.SignedAt).Take(6))
                RecentInvoices.Add(inv);
            OnPropertyChanged(nameof(HasRecentInvoices));
            OnPropertyChanged(nameof(HistoryPageCount));
            OnPropertyChanged(nameof(HistoryPageInfo));
            OnPropertyChanged(nameof(CanPrevHistory));
            OnPropertyChanged(nameof(CanNextHistory));
            // The final message reports the count of the whole 30-day set, not of the current
            // page.
            HistoryMessage = _historyAll.Count == 0 ? "No fiscalized invoices in the last 30 days." : $"{_historyAll.Count} invoice(s), last 30 days.";
        }
        catch (Exception ex) { HistoryMessage = "Failed to load history: " + ex.Message; }
        finally { HistoryBusy = false; }
    }

    [RelayCommand]
    private async Task ViewInvoice(SignedInvoiceVm? invoice)
    {
        // Opens the popup with a placeholder before the await, so the user sees it while the
        // detail loads.
        if (invoice == null) return;
        SelectedHistoryNumber = invoice.Number;
        SelectedHistoryJournal = "Loading…";
        JournalPopupOpen = true;
        try
        {
            var detail = await _api.GetInvoiceDetailAsync(invoice.Number);
            var journal = Str(detail, "journalText");
            // Prefers the service's own journal text. Only when that text is blank is the detail
            // formatted locally.
            SelectedHistoryJournal = string.IsNullOrWhiteSpace(journal) ? FormatInvoiceDetail(detail) : journal;
        }
        catch (Exception ex) { SelectedHistoryJournal = "Couldn't load invoice " + invoice.Number + ": " + ex.Message; }
    }

    [RelayCommand]
    private void CloseJournal() => JournalPopupOpen = false;

    [RelayCommand]
    private async Task PrintHistoryReceipt()
    {
        // Runs only after an invoice has been opened through ViewInvoice, which sets
        // SelectedHistoryNumber.
        if (string.IsNullOrWhiteSpace(SelectedHistoryNumber)) return;
        try
        {
            var pdf = await _api.DownloadJournalPdfAsync(SelectedHistoryNumber);
            // The temporary file is named after the invoice number, so reprinting the same invoice
            // overwrites the earlier file.
            var tmp = Path.Combine(Path.GetTempPath(), SelectedHistoryNumber + ".pdf");
            await File.WriteAllBytesAsync(tmp, pdf);
            // UseShellExecute opens the PDF with the default handler registered in the Windows
            // shell.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(tmp) { UseShellExecute = true });
        }
        catch (Exception ex) { SelectedHistoryJournal += "\n\nReceipt unavailable: " + ex.Message; }
    }

    [RelayCommand]
    private async Task PrintCopy()
    {
        if (string.IsNullOrWhiteSpace(SelectedHistoryNumber)) return;
        JournalStatus = "Signing copy…";
        // Only the message is used here. The success flag and copy number are not needed for the
        // status line.
        try
        {
            var (_, message, _) = await IssueCopyAsync(SelectedHistoryNumber);
            JournalStatus = message;
        }
        catch (Exception ex) { JournalStatus = "Copy error: " + ex.Message; }
    }

    /// <summary>Issues one non-fiscal copy of an invoice and records it against the original.</summary>
    private async Task<(bool ok, string message, string copyNumber)> IssueCopyAsync(string originalNumber)
    {
        // Reloads the original's detail instead of using the list row, because the copy needs its
        // items and payments.
        JsonElement detail;
        try { detail = await _api.GetInvoiceDetailAsync(originalNumber); }
        catch (Exception ex) { return (false, $"Couldn't load {originalNumber}: {ex.Message}", string.Empty); }

        if (detail.ValueKind != JsonValueKind.Object)
            return (false, $"Invoice {originalNumber} was not found.", string.Empty);

        var items = new List<Dictionary<string, object?>>();
        if (detail.TryGetProperty("items", out var ia) && ia.ValueKind == JsonValueKind.Array)
            foreach (var it in ia.EnumerateArray())
            {
                var labels = Str(it, "labels", string.Empty);
                // A labels string is split into one label per character; for example "AB" becomes
                // ["A","B"]. Blank labels fall back to ["A"].
                var itemLabels = string.IsNullOrEmpty(labels) ? new[] { "A" } : labels.Select(ch => ch.ToString()).ToArray();
                items.Add(new Dictionary<string, object?>
                {
                    ["name"] = Str(it, "name", "Item"),
                    ["gtin"] = string.IsNullOrWhiteSpace(Str(it, "gtin", string.Empty)) ? (object?)null : Str(it, "gtin", string.Empty),
                    ["quantity"] = Dec(it, "quantity"),
                    ["unitPrice"] = Dec(it, "unitPrice"),
                    ["labels"] = itemLabels,
                    ["totalAmount"] = Dec(it, "total"),
                });
            }
        // An original with no items returns before anything is sent.
        if (items.Count == 0)
            return (false, "The original invoice has no line items to copy.", string.Empty);

        // A copy reprints the original's payment lines. With none on record, a single
        // line for the whole total is used.
        var payments = new List<Dictionary<string, object?>>();
        if (detail.TryGetProperty("payments", out var pa) && pa.ValueKind == JsonValueKind.Array)
            foreach (var p in pa.EnumerateArray())
                payments.Add(new Dictionary<string, object?>
                {
                    ["amount"] = Dec(p, "total"),
                    ["paymentType"] = p.TryGetProperty("type", out var pt)
                        && pt.TryGetInt32(out var t) ? t : 0,
                });
        // When the original lists no payment lines, one line for the full amount is sent with
        // payment type 1.
        if (payments.Count == 0)
            payments.Add(new Dictionary<string, object?>
            {
                ["amount"] = Dec(detail, "amount"),
                ["paymentType"] = 1,
            });

        // Falls back to the current time when the original has no readable date. The value is sent
        // as the referenced document's time.
        var copyAt = detail.TryGetProperty("dateAndTime", out var dtp) && dtp.TryGetDateTime(out var dt)
            ? dt : DateTime.Now;

        // The original's transaction type is reused as a number. If it can't be read, 0 is sent.
        var transaction = detail.TryGetProperty("transaction", out var trp) && trp.TryGetInt32(out var trn) ? trn : 0;
        var buyerId = Str(detail, "buyerId", string.Empty);
        var buyerCostCenterId = Str(detail, "buyerCostCenterId", string.Empty);

        // Blank buyer ids are sent as null rather than as empty strings.
        var req = new Dictionary<string, object?>
        {
            ["invoiceType"] = 2,                       // Copy
            ["transactionType"] = transaction,         // as the original
            ["invoiceNumber"] = PosNumber,
            ["dateAndTimeOfIssue"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
            ["cashier"] = ResolveCashier(),
            ["buyerId"] = string.IsNullOrWhiteSpace(buyerId) ? null : buyerId,
            ["buyerCostCenterId"] = string.IsNullOrWhiteSpace(buyerCostCenterId) ? null : buyerCostCenterId,
            ["referentDocumentNumber"] = originalNumber,
            ["referentDocumentDT"] = copyAt.ToString("yyyy-MM-dd HH:mm:ss"),
            ["options"] = new Dictionary<string, object?> { ["omitQRCodeGen"] = 0 },
            ["payment"] = payments.ToArray(),
            ["items"] = items.ToArray(),
        };

        // A rejected request returns the status and a summary of the reply, with an empty copy
        // number.
        var (ok, status, respJson) = await _api.CreateInvoiceAsync(req);
        if (!ok)
            return (false, $"Copy rejected ({status}): {Summarize(respJson)}", string.Empty);

        string number;
        // The copy number is read from the reply. If the reply has none, the message shows "?".
        using (var doc = System.Text.Json.JsonDocument.Parse(respJson)) number = Str(doc.RootElement, "invoiceNumber", "?");

        // A failed download or print is swallowed, so a copy that was already signed is still
        // reported as signed.
        try
        {
            var pdf = await _api.DownloadJournalPdfAsync(number);
            var tmp = Path.Combine(Path.GetTempPath(), number + ".pdf");
            await File.WriteAllBytesAsync(tmp, pdf);
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(tmp) { UseShellExecute = true });
        }
        catch { /* print is best-effort */ }

        // Status is refreshed only after a copy was signed.
        await RefreshStatusAsync();
        return (true, "Copy " + number + " signed and sent to printer.", number);
    }

    /// <summary>
    /// Builds a fixed-width plain-text view of an invoice. Any value that is not a JSON object
    /// gives a single fallback line.
    /// </summary>
    private static string FormatInvoiceDetail(JsonElement d)
    {
        if (d.ValueKind != JsonValueKind.Object) return "No detail available.";
        var sb = new StringBuilder();
        sb.AppendLine(Str(d, "invoiceNumber", "?"));
        if (d.TryGetProperty("dateAndTime", out var dt) && dt.TryGetDateTime(out var v))
            sb.AppendLine($"Date       {v.ToLocalTime():yyyy-MM-dd HH:mm:ss}");
        sb.AppendLine($"Type       {InvoiceTypeName(d, "type")} / {TransactionName(d, "transaction")}");
        var reference = Str(d, "referenceDocumentNumber", string.Empty);
        if (!string.IsNullOrEmpty(reference)) sb.AppendLine($"Reference  {reference}");
        sb.AppendLine();
        sb.AppendLine("Items");
        sb.AppendLine("------------------------------------------------");
        if (d.TryGetProperty("items", out var items) && items.ValueKind == JsonValueKind.Array)
            foreach (var it in items.EnumerateArray())
            {
                var name = Str(it, "name", "?");
                var q = Dec(it, "quantity");
                var price = Dec(it, "unitPrice");
                var total = Dec(it, "total");
                // Columns: a 26-character name, a quantity of up to 3 decimals in 6 characters,
                // and prices in N2 format in 9 and 11 characters. For example, 2 x 1.5 with a
                // total of 3 gives "2 x $ 1.50 = $ 3.00" padded into those columns.
                sb.AppendLine($"{Truncate(name, 26),-26} {q,6:0.###} x ${price,9:N2} = ${total,11:N2}");
            }
        // The tax and payment sections appear only for non-empty arrays. The items header is
        // always printed.
        if (d.TryGetProperty("taxItems", out var taxes) && taxes.ValueKind == JsonValueKind.Array && taxes.GetArrayLength() > 0)
        {
            sb.AppendLine();
            sb.AppendLine("Tax");
            sb.AppendLine("------------------------------------------------");
            foreach (var tax in taxes.EnumerateArray())
            {
                var label = Str(tax, "label", "?");
                var category = Str(tax, "categoryName", string.Empty);
                var rate = Dec(tax, "rate");
                var total = Dec(tax, "total");
                sb.AppendLine($"{label} {Truncate(category, 20),-20} {rate,7:0.##}%   ${total,11:N2}");
            }
        }
        if (d.TryGetProperty("payments", out var payments) && payments.ValueKind == JsonValueKind.Array && payments.GetArrayLength() > 0)
        {
            sb.AppendLine();
            sb.AppendLine("Payments");
            sb.AppendLine("------------------------------------------------");
            foreach (var payment in payments.EnumerateArray())
            {
                sb.AppendLine($"{PaymentName(payment, "type"),-20} ${Dec(payment, "total"),11:N2}");
            }
        }
        sb.AppendLine();
        sb.AppendLine($"TOTAL                               ${Dec(d, "amount"),11:N2}");
        return sb.ToString();
    }

    /// <summary>
    /// Keeps the result at max characters by replacing the last kept one with an ellipsis; for
    /// example "ABCDEFGHIJ" with max 5 becomes "ABCD…". max must be at least 1 whenever s is longer
    /// than max.
    /// </summary>
    private static string Truncate(string s, int max) => s.Length <= max ? s : s[..(max - 1)] + "…";

    private static string InvoiceTypeName(JsonElement e, string prop)
    {
        // A number defined in DaltedorInvoiceType shows the enum name. Anything else falls back to the
        // property's raw text through Str.
        return e.TryGetProperty(prop, out var p) && p.TryGetInt32(out var n)
            && Enum.IsDefined(typeof(DaltedorInvoiceType), (byte)n) ? ((DaltedorInvoiceType)(byte)n).ToString() : Str(e, prop);
    }

    private static string TransactionName(JsonElement e, string prop)
    {
        // Same lookup as InvoiceTypeName, against DaltedorTransactionType.
        return e.TryGetProperty(prop, out var p) && p.TryGetInt32(out var n)
            && Enum.IsDefined(typeof(DaltedorTransactionType), (byte)n) ? ((DaltedorTransactionType)(byte)n).ToString() : Str(e, prop);
    }

    private static string PaymentName(JsonElement e, string prop)
    {
        // Same lookup as InvoiceTypeName, against DaltedorPaymentType.
        return e.TryGetProperty(prop, out var p) && p.TryGetInt32(out var n)
            && Enum.IsDefined(typeof(DaltedorPaymentType), (byte)n) ? ((DaltedorPaymentType)(byte)n).ToString() : Str(e, prop);
    }


    public ObservableCollection<NetworkExposureOption> NetworkExposureOptions { get; }

    /// <summary>
    /// Restarts only when the current application is App. Otherwise the command does nothing.
    /// </summary>
    [RelayCommand]
    private void RestartApp()
        => (System.Windows.Application.Current as App)?.RestartForSettings();
    /// <summary>
    /// These flags all read _license.State on every get, so they follow it only when their change
    /// is raised.
    /// </summary>
    public string LicenseEditionText => _license.State.IsPro ? "Pro" : "Free";
    public bool IsProEdition => _license.State.IsPro;
    public bool IsFreeEdition => !_license.State.IsPro;
    // "FREE" and "PRO" are tiers FRCS issued; "NOT REGISTERED" only means this PC
    // hasn't been given one.
    public string LicenseTierText => _license.State.IsActivated
        ? (_license.State.Tier?.ToUpperInvariant() is { Length: > 0 } t ? t : "FREE")
        : "NOT REGISTERED";
    /// <summary>
    /// An activated licence that is not Pro counts as free and registered. An unactivated one
    /// counts as not registered, whatever its edition.
    /// </summary>
    public bool IsFreeRegistered => _license.State.IsActivated && !_license.State.IsPro;
    public bool IsNotRegistered => !_license.State.IsActivated;
    /// <summary>
    /// A missing or empty key is shown as a dash.
    /// </summary>
    public string LicenseKeyText => _license.State.LicenseKey is { Length: > 0 } key ? key : "—";
    /// <summary>
    /// Shows the time of the last licence check, converted to local time. Without one, it states
    /// that no check has happened since start-up.
    /// </summary>
    public string LastLicenseCheckText => _license.LastCheckedInAt?.LocalDateTime is { } checkedAt
        ? DaltedorFormats.Full(checkedAt)
        : "Not since PELTANIX ESDC started";

    /// <summary>
    /// Reads State.ExpiresAt. RealLicenseExpiryText below reads the separate LicenseExpiresAt
    /// field, and each shows "no expiry" when its own field is null.
    /// </summary>
    public string LicenseExpiryText => _license.State.ExpiresAt is { } validUntil
        ? "valid until " + DaltedorFormats.Full(validUntil.LocalDateTime)
        : "no expiry";
    public string RealLicenseExpiryText => _license.State.LicenseExpiresAt is { } expiresAt
        ? DaltedorFormats.Full(expiresAt.LocalDateTime)
        : "no expiry";
}
